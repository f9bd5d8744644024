/*
 * Newtonsoft.Json models for HUD statistics. HudStatsResponse.msg maps string keys to Type
 * objects, and each Type holds one Stats block per numeric JSON key. Each Stats block is a set of
 * integer counters bound to camelCase JSON names.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Stats
{
    [Newtonsoft.Json.JsonProperty("allin")]
    public int Allin { get; set; }
    [Newtonsoft.Json.JsonProperty("fold")]
    public int Fold { get; set; }
    [Newtonsoft.Json.JsonProperty("fta")]
    public int Fta { get; set; }
    [Newtonsoft.Json.JsonProperty("vpip")]
    public int Vpip { get; set; }
    [Newtonsoft.Json.JsonProperty("pfr")]
    public int Pfr { get; set; }
    [Newtonsoft.Json.JsonProperty("wtsd")]
    public int Wtsd { get; set; }
    [Newtonsoft.Json.JsonProperty("wsd")]
    public int Wsd { get; set; }
    [Newtonsoft.Json.JsonProperty("steal")]
    public int Steal { get; set; }
    [Newtonsoft.Json.JsonProperty("checkRaise")]
    public int CheckRaise { get; set; }
    [Newtonsoft.Json.JsonProperty("threeBet")]
    public int ThreeBet { get; set; }
    [Newtonsoft.Json.JsonProperty("foldToThreeBet")]
    public int FoldToThreeBet { get; set; }
    [Newtonsoft.Json.JsonProperty("cbet")]
    public int Cbet { get; set; }
    [Newtonsoft.Json.JsonProperty("foldToCbet")]
    public int FoldToCbet { get; set; }
    [Newtonsoft.Json.JsonProperty("avgAllInEv")]
    public int AvgAllInEv { get; set; }
    [Newtonsoft.Json.JsonProperty("bombSteal")]
    public int BombSteal { get; set; }
    [Newtonsoft.Json.JsonProperty("scoop")]
    public int Scoop { get; set; }
    [Newtonsoft.Json.JsonProperty("scooped")]
    public int Scooped { get; set; }
    [Newtonsoft.Json.JsonProperty("flopLead")]
    public int FlopLead { get; set; }
}

/// <summary>
/// Declared in the global namespace, so a bare Type in global-namespace code means this class
/// rather than System.Type.
/// </summary>
[Serializable]
public class Type
{
    /// <summary>
    /// Only these seven numeric keys are read, and any other key in the JSON object is ignored.
    /// </summary>
    [Newtonsoft.Json.JsonProperty("0")]
    public Stats Stats0 { get; set; }
    [Newtonsoft.Json.JsonProperty("1")]
    public Stats Holdem { get; set; }
    [Newtonsoft.Json.JsonProperty("2")]
    public Stats Plo4 { get; set; }
    [Newtonsoft.Json.JsonProperty("17")]
    public Stats Plo5 { get; set; }
    [Newtonsoft.Json.JsonProperty("18")]
    public Stats TexasSixPlus { get; set; }
    [Newtonsoft.Json.JsonProperty("20")]
    public Stats Plo6 { get; set; }
    [Newtonsoft.Json.JsonProperty("21")]
    public Stats SuperHoldem { get; set; }
}

[Serializable]
public class HudStatsResponse
{
    /// <summary>
    /// A public field without JsonProperty, so Newtonsoft binds it by its own name, msg; its keys
    /// are the JSON object's property names.
    /// </summary>
    public Dictionary<string, Type> msg;
}
