using System;
using System.IO;
using Xunit;

public class ProfileTests
{
    [Fact]
    public void PlayerSavesCoinsAndSoundAndLoadsThemBack()
    {
        string folder = Path.Combine(Path.GetTempPath(), "climb-profile-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("CLIMB_SAVE_DIR", folder);

        Player player = new Player();
        player.AddCoins(42);
        player.GetPlayerData().SoundEnabled = false;
        player.Save();

        Assert.True(File.Exists(Path.Combine(folder, "PlayerProfile.sav")));
        Player loaded = new Player();
        Assert.Equal(42, loaded.GetCoins());
        Assert.False(loaded.GetPlayerData().SoundEnabled);
    }
}
