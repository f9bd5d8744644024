/*
 * Serializable counts of bad beats given and received, showdown hands, and a run-meter score.
 */
using System;

[Serializable]
public class BadBeatResponse 
{
    public int totalBadBeatsGiven { get; set; }
    public int totalBadBeatsReceived { get; set; }
    public int showDownHands { get; set; }
    public double runMeterScore { get; set; }
}
