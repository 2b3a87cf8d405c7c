using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using I2.Loc;
using PlayFab;
using PlayFab.ClientModels;
using DG.Tweening;
using PlayFab.Json;

/// <summary>
/// Holds information about the player that gets save to disk
/// </summary>
[System.Serializable]
public class PlayerData
{
    /// <summary>
    /// This is a random value that gets generated on the first game launch. It can be used to adjust different cooldowns for example.
    /// </summary>
    public float ABRandom;
    /// <summary>
    /// how many games have we played
    /// </summary>
    public int GamesPlayed = 0;
    /// <summary>
    /// did we accept the privacy policy. If we did, we don't want to show it again
    /// </summary>
    public bool AcceptedPolicy = false;
    /// <summary>
    /// did we see the game rating popup. Only show once. has to be 3 days after install
    /// </summary>
    public bool RatingShown;
    /// <summary>
    /// the top score a user achived
    /// </summary>
    public int HighScore;
    /// <summary>
    /// the ammount of coins the player has on hand
    /// </summary>
    public int Coins;
    /// <summary>
    /// how many times has an interstitial been shown this session
    /// </summary>
    public int InterstitialsShown;
    /// <summary>
    /// how many times has a reward video been shown this session
    /// </summary>
    public int RewardVideosShown;
    /// <summary>
    /// holds the number of the day of year the daily highscore was aquired
    /// </summary>
    public int DailyHighScoreDay;
    /// <summary>
    /// holds the daily highscore achived for the current day
    /// </summary>
    public int DailyHighScore;
    /// <summary>
    /// has the player made a purchase ever in the game
    /// </summary>
    public bool MadePurchase = false;
    /// <summary>
    /// which version of the game was this save file created with
    /// </summary>
    public int Version;
    /// <summary>
    /// whether the sound is on or off
    /// </summary>
    public bool SoundEnabled = true;
    /// <summary>
    /// last version of news message seen (empty if none seen)
    /// </summary>
    public string LastSeenNewsMessage = string.Empty;
    /// <summary>
    /// state of all the items in the player inventory
    /// </summary>
    public List<InventoryItemState> ItemInventory = new List<InventoryItemState>();
    /// <summary>
    /// productId's of all the real money items purchased by the player.
    /// </summary>
    public List<string> Purchases = new List<string>();

}

/// <summary>
/// Holds all relevant information about a specific inventory item
/// </summary>
[System.Serializable]
public class InventoryItemState
{
    /// <summary>
    /// the name of the asset file associated with the item
    /// </summary>
    public string ItemKey;
    /// <summary>
    /// how many of this item does the player have
    /// </summary>
    public int ItemCount;
    /// <summary>
    /// Is the item being used currently or not
    /// </summary>
    public bool Used;

    public InventoryItemState(string itemKey)
    {
        ItemKey = itemKey;
    }
}
