/*
 * Enums for a skill score card's face and kind, plus an interface for setting, fetching and
 * checking a user's trophy data with a callback property.
 */
using System;

public enum SkillScoreCardState
{
    Front,
    Back
}

public enum SkillScoreCardType
{
    Your,
    Compare
}

public interface ITrophyCabinet
{
    void SetUserId(string userId);
    void SetData(_PROJECT_NEW.Scripts.UnityUtils.LobbyEventResponseModels.OpponentTrophiesResponse data);
    void GetTrophyData();
    bool IsDataAvailable();
    System.Action TrophyDataCallback { get; set; }
}
