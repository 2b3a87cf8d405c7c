/*
 * Per-round stats; construction stamps StartTime, which the game-over analytics use for time
 * spent.
 */
using System;

public class GameplayStats
{
    public int Score;
    public float ClimberHeight;
    public bool SecondChance;
    public DateTime StartTime;
    
    public GameplayStats()
    {
        this.StartTime = DateTime.Now;
    }
}
