/*
 * Newtonsoft.Json models for per-game-type action-multiplier status and its static configuration.
 * GameTypes carries one game type's state, its Target entries and its MultiplierTier entries.
 * ActionMultiplierStaticConfig maps game-type keys to GameTargetConfig, whose four fixed slots
 * each hold a metric, an operator and a threshold. CentrifugeActionMultiplier flags whether the
 * multiplier applies to a game type. Binding goes through the JsonProperty strings, so C# names
 * can be renamed safely but the attribute strings cannot.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

public class GameTypes
{
    [JsonProperty("game_type")]
    public string Game { get; set; }

    [JsonProperty("label")]
    public string Label { get; set; }

    [JsonProperty("is_override")]
    public bool IsOverride { get; set; }

    [JsonProperty("override_threshold_label")]
    public string OverrideThresholdLabel { get; set; }

    [JsonProperty("state")]
    public string State { get; set; }

    /// <summary>
    /// Typed as object so that any JSON value deserializes; callers must check its runtime type
    /// before using it.
    /// </summary>
    [JsonProperty("targets_met")]
    public object TargetsMet { get; set; }

    [JsonProperty("total_targets")]
    public int TotalTargets { get; set; }

    [JsonProperty("projected_rakeback_percentage")]
    public float ProjectedRakebackPercentage { get; set; }

    [JsonProperty("targets")]
    public List<Target> Targets { get; set; }

    /// <summary>
    /// Stays null when the JSON omits multiplier_tiers, and likewise for targets.
    /// </summary>
    [JsonProperty("multiplier_tiers")]
    public List<MultiplierTier> MultiplierTiers { get; set; }

    [JsonProperty("current_multiplier_percentage")]
    public float CurrentMultiplierPercentage { get; set; }
}

public class Target
{
    [JsonProperty("key")]
    public string Key { get; set; }

    [JsonProperty("label")]
    public string Label { get; set; }

    [JsonProperty("threshold_label")]
    public string ThresholdLabel { get; set; }

    [JsonProperty("current_value")]
    public double CurrentValue { get; set; }

    [JsonProperty("is_met")]
    public bool IsMet { get; set; }
}

public class MultiplierTier
{
    [JsonProperty("label")]
    public string Label { get; set; }

    [JsonProperty("targets_required")]
    public int TargetsRequired { get; set; }

    [JsonProperty("percentage")]
    public float Percentage { get; set; }

    [JsonProperty("is_active")]
    public bool IsActive { get; set; }
}

public class ActionMultiplierStaticConfig
{
    [JsonProperty("max_percentage")]
    public float MaxPercentage { get; set; }

    [JsonProperty("tiers")]
    public List<StaticConfigTier> Tiers { get; set; }

    /// <summary>
    /// Dictionary keys are taken as-is from the JSON object's property names.
    /// </summary>
    [JsonProperty("target_config")]
    public Dictionary<string, GameTargetConfig> TargetConfig { get; set; }
}

public class StaticConfigTier
{
    [JsonProperty("targets_required")]
    public int TargetsRequired { get; set; }

    [JsonProperty("percentage")]
    public float Percentage { get; set; }

    [JsonProperty("boost_percentage")]
    public float BoostPercentage { get; set; }
}

public class GameTargetConfig
{
    /// <summary>
    /// The JSON keys are upper-case; a slot missing from the JSON stays null.
    /// </summary>
    [JsonProperty("VOLUME")]
    public TargetConfigItem Volume { get; set; }

    [JsonProperty("RAISING")]
    public TargetConfigItem Raising { get; set; }

    [JsonProperty("OVERRIDE")]
    public TargetConfigItem Override { get; set; }

    [JsonProperty("AGGRESSION")]
    public TargetConfigItem Aggression { get; set; }
}

public class TargetConfigItem
{
    [JsonProperty("metric")]
    public string Metric { get; set; }

    /// <summary>
    /// Kept as raw text; nothing in these models applies it to Threshold.
    /// </summary>
    [JsonProperty("operator")]
    public string Operator { get; set; }

    [JsonProperty("threshold")]
    public double Threshold { get; set; }
}

public class CentrifugeActionMultiplier
{
    [JsonProperty("game_type")]
    public string GameType { get; set; }
    
    [JsonProperty("is_action_multiplier_applicable")]
    public bool IsActionMultiplierApplicable { get; set; }
}
