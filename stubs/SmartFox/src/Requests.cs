// Stand-in for the SmartFox client library (Sfs2X): Sfs2X.Requests. Each request becomes one JSON
// message {"t": kind, ...} on the wire to the server stand-in.
using Newtonsoft.Json.Linq;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
    public interface IRequest
    {
    }

    public abstract class BaseRequest : IRequest
    {
        internal abstract JObject Build(SmartFox sfs);

        internal static JObject ParamsToJson(ISFSObject parameters)
        {
            return (parameters as SFSObject)?.ToJson() ?? new JObject();
        }
    }

    public class LoginRequest : BaseRequest
    {
        private readonly string userName;
        private readonly string zoneName;
        private readonly ISFSObject parameters;

        /// <summary>
        /// The password is ignored in this stub, unlike Sfs2X, which sends it to the server with
        /// the login.
        /// </summary>
        public LoginRequest(string userName, string password, string zoneName, ISFSObject parameters)
        {
            this.userName = userName;
            this.zoneName = zoneName;
            this.parameters = parameters;
        }

        internal override JObject Build(SmartFox sfs)
        {
            return new JObject
            {
                ["t"] = "login",
                ["user"] = userName,
                ["zone"] = string.IsNullOrEmpty(zoneName) ? sfs.Config?.Zone : zoneName,
                ["params"] = ParamsToJson(parameters)
            };
        }
    }

    public class LogoutRequest : BaseRequest
    {
        internal override JObject Build(SmartFox sfs)
        {
            return new JObject { ["t"] = "logout" };
        }
    }

    public class JoinRoomRequest : BaseRequest
    {
        private readonly object id;
        private readonly bool asSpectator;

        /// <summary>
        /// The password and roomIdToLeave are ignored in this stub, unlike Sfs2X, which sends both
        /// with the join request.
        /// </summary>
        public JoinRoomRequest(object id, string pass, int? roomIdToLeave, bool asSpectator)
        {
            this.id = id;
            this.asSpectator = asSpectator;
        }

        internal override JObject Build(SmartFox sfs)
        {
            return new JObject { ["t"] = "join", ["room"] = id?.ToString(), ["spectator"] = asSpectator };
        }
    }

    public class LeaveRoomRequest : BaseRequest
    {
        private readonly Room room;

        public LeaveRoomRequest(Room theRoom)
        {
            room = theRoom;
        }

        internal override JObject Build(SmartFox sfs)
        {
            return new JObject { ["t"] = "leave", ["room"] = (room ?? sfs.LastJoinedRoom)?.Name };
        }
    }

    public class ExtensionRequest : BaseRequest
    {
        private readonly string extCmd;
        private readonly ISFSObject parameters;
        private readonly Room room;

        public ExtensionRequest(string extCmd, ISFSObject parameters)
        {
            this.extCmd = extCmd;
            this.parameters = parameters;
        }

        public ExtensionRequest(string extCmd, ISFSObject parameters, Room room) : this(extCmd, parameters)
        {
            this.room = room;
        }

        internal override JObject Build(SmartFox sfs)
        {
            return new JObject
            {
                ["t"] = "ext",
                ["cmd"] = extCmd,
                ["room"] = room?.Name,
                ["params"] = ParamsToJson(parameters)
            };
        }
    }
}
