/*
 * JSON models for player notes: a response holds one player's id and name plus a list of notes,
 * each with colour, message and optional userId.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

public class UserNote
{
    [JsonProperty("color")]
    public string Color { get; set; }

    [JsonProperty("message")]
    public string Message { get; set; }

    [JsonProperty("userId")]
    public int? UserId { get; set; }
}

public class PlayerNotesResponse
{
    [JsonProperty("userNote")]
    public List<UserNote> UserNote { get; set; }

    /// <summary>
    /// Not nullable, so a missing userId deserializes as 0.
    /// </summary>
    [JsonProperty("userId")]
    public int UserId { get; set; }

    [JsonProperty("userName")]
    public string UserName { get; set; }
}
