/*
 * Joins and leaves SmartFox rooms for one connection and reports the outcome. JoinSfsRoom stores
 * the params and callback, registers ROOM_JOIN and ROOM_JOIN_ERROR listeners, then sends the join;
 * whichever handler fires records the room in WSConnectionManager when appropriate, invokes the
 * callback with "room_joined" or "room_join_error", and removes both listeners. LeaveRoomRequest
 * sends a leave, and OnExitRoom drops the room from WSConnectionManager once the server reports
 * that this client left.
 */
using System;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using NorneVel;
using NorneVel.Models;
using NorneVel.TableEvents.Enums;
using NorneVel.Utils;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

namespace PelleMex
{
    //https://docs2x.smartfoxserver.com/AdvancedTopics/advanced-room-operations#join-roomSubrooms
    public class WSRoomManager: IRoomConnectionListener<BaseEvent>
    {
        /// <summary>
        /// The delegate instances are kept so RemoveListener can pass the same references to
        /// RemoveEventListener. There is one set of fields per manager, so a second JoinSfsRoom
        /// before the first reply replaces the params and callback the handlers read.
        /// </summary>
        private EventListenerDelegate? _joinSuccessListenerDelegate;
        private EventListenerDelegate? _joinFailedListenerDelegate;
        private CallbackDelegate.RoomJoinCallback? _roomJoinCallback;
        private ConnectionParams? _connectionParams;
        private SmartFox? _sfsClient;
        
        public void JoinSfsRoom(SmartFox sfsClient, ConnectionParams connectionParams, CallbackDelegate.RoomJoinCallback? roomJoinCallback = null)
        {
            try
            {
                _connectionParams = connectionParams;
                var roomName = connectionParams.RoomName;

                SeldeFen.Instance.LogWithFunctionName(connectionParams.ToString(), "JoinSfsRoom");

                _sfsClient = sfsClient;
                _joinSuccessListenerDelegate = OnRoomJoinSuccess;
                _joinFailedListenerDelegate = OnRoomJoinFailed;
                _roomJoinCallback = roomJoinCallback;
                
                // Listeners are registered before Send so a fast reply can't arrive before anyone
                // is listening.
                sfsClient.AddEventListener(SFSEvent.ROOM_JOIN, _joinSuccessListenerDelegate);
                sfsClient.AddEventListener(SFSEvent.ROOM_JOIN_ERROR, _joinFailedListenerDelegate);
                
                // Join room request.
                var request = new JoinRoomRequest(roomName, null, -1, true);
                // The request passes -1 as the room to leave, so rooms joined earlier stay joined,
                // and its final true joins as a spectator.
                sfsClient.Send(request);
            }
            catch (Exception e)
            {
                // On a local exception the callback gets "room_join_error" with the exception
                // message and a null code.
                _roomJoinCallback?.Invoke(_connectionParams, "room_join_error", e.Message, null);
                SeldeFen.Instance.ErrorWithFunctionName(e, true);
            }
        }
        
        public void LeaveRoomRequest(SmartFox sfsClient, string roomName)
        {
            try
            {
                // A null or disconnected client sends nothing and registers no exit listener.
                if(sfsClient is not { IsConnected: true })
                    return;

                SeldeFen.Instance.Log("LeaveRoomRequest for room - " + roomName);
                sfsClient.AddEventListener(SFSEvent.USER_EXIT_ROOM, OnExitRoom);
                // Get a reference to the current Room object
                Room room = sfsClient.GetRoomByName(roomName);
                if (room == null) return;

                // Request to quit the room
                sfsClient.Send(new LeaveRoomRequest(room));
            }
            catch (Exception e)
            {
                SeldeFen.Instance.ErrorWithFunctionName(e, true);
            }
        }
        
        private void OnExitRoom(BaseEvent evtParams)
        {
            evtParams.Params.TryGetValue("user", out var user);
            evtParams.Params.TryGetValue("room", out var room);
            // USER_EXIT_ROOM also fires when other users leave; only this client's own exit
            // removes the room.
            var isMe =  user is SFSUser { IsItMe: true };
            var roomName = (room as SFSRoom)?.Name;
            
            if (isMe && roomName != null)
            {
                WSConnectionManager.Instance.RemoveRoom(roomName);
            }
        }
        
        public void OnRoomJoinSuccess(BaseEvent evt)
        {
            // Both listeners are removed before any bookkeeping, so later join replies on this
            // client don't reach these handlers.
            RemoveListener(evt);
            var currentRoomName = GetSfsRoomName(evt);
            try
            {
                if (currentRoomName == null)
                    return;
                

                // The room is keyed by the name the server reported, paired with the address from
                // the stored params.
                WSConnectionManager.Instance.AddRoom(currentRoomName, _connectionParams!.Address);
                _roomJoinCallback?.Invoke(_connectionParams, "room_joined", null, null);
            }
            catch (Exception e)
            {
                SeldeFen.Instance.Error(e, true);
            }
        }
        
        public void OnRoomJoinFailed(BaseEvent evt)
        {
            evt.Params.TryGetValue("errorMessage", out var errorMessage);
            evt.Params.TryGetValue("errorCode", out var errorCode);
            SeldeFen.Instance.LogWithFunctionName(
                $"error code: {errorCode}, type: {errorCode?.GetType()} - connection params: {_connectionParams}");
            
            // The codes are compared as strings, so a boxed short and a boxed int with the enum's
            // value both match.
            if (errorCode != null && ((int)LoadingErrorCode.RoomAlreadyJoined).ToString().Equals(errorCode.ToString()))
            {
                SeldeFen.Instance.LogWithFunctionName($"Room already joined - error code: {errorCode} - connection params: {_connectionParams}");
                // For bookkeeping, already joined counts as joined, but the callback below still
                // receives "room_join_error" together with the code.
                WSConnectionManager.Instance.AddRoom(_connectionParams!.RoomName, _connectionParams.Address);
            }
            else
            {
                SeldeFen.Instance.LogWithFunctionName($"Different error code then RoomAlreadyJoined- error code: {errorCode} - connection params: {_connectionParams}");
            }
            _roomJoinCallback?.Invoke(_connectionParams, "room_join_error", errorMessage?.ToString(), int.Parse(errorCode.ToString()));
            RemoveListener(evt);
        }

        private void RemoveListener(BaseEvent evt, [CallerMemberName] string callerName = "")
        {
            // The compiler fills callerName with the calling method's name, for example
            // "OnRoomJoinSuccess", and the full event parameters are logged with it.
            SeldeFen.Instance.Log( $"{callerName} {_connectionParams?.RoomName} {Utils.SfSUtils.IterateThroughSfsEvent(evt)}");
            _sfsClient?.RemoveEventListener(SFSEvent.ROOM_JOIN, _joinSuccessListenerDelegate);
            _sfsClient?.RemoveEventListener(SFSEvent.ROOM_JOIN_ERROR, _joinFailedListenerDelegate);
        }
        
        /// <summary>
        /// Returns "" when the event has no "room" parameter; the cast expects that value to be an
        /// SFSRoom.
        /// </summary>
        public static string GetSfsRoomName(BaseEvent? evt)
        {
            if (evt != null && evt.Params.TryGetValue("room", out var room))
            {
                return ((SFSRoom)room).Name;
            }

            return "";
        }
    }
}
