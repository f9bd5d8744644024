/*
 * Room-join parameters that also track retries and when the join started, so a stalled join can be
 * checked against the configured timeout.
 */
using System;
using NorneVel.Models;

namespace PelleMex
{
	public class JoinRoomParam : ConnectionParams
	{
		public const int MaxRetryCount = 3;
		public int RetryCount = 0;
		public bool IsRoomJoinInProgress = false;
		public long? RoomJoinStartTime = null;

		public JoinRoomParam(string address, string roomName) : base(address, roomName)
		{
		}

		/// <summary>
		/// Copies only Address and RoomName; retry state starts fresh.
		/// </summary>
		public JoinRoomParam(ConnectionParams connectionParams) : base(connectionParams.Address,
			connectionParams.RoomName)
		{
		}

		public bool HasJoinTimedOut()
		{
			if (RoomJoinStartTime == null) return false;
			// Example: start 1000 and now 3500 give 2500, which is over the default 2000, so the
			// join has timed out.
			var elapsedTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - RoomJoinStartTime;
			return elapsedTime > ConnectionConfig.RoomJoinTimeoutMs;
		}
	}
}
