// Stand-in for the SmartFox client library (Sfs2X): Sfs2X.Entities (rooms, users, their variables and managers).
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Sfs2X.Entities.Variables;

namespace Sfs2X.Entities.Variables
{
    /// <summary>
    /// Declares only Value and GetStringValue; the real Variable also has Name, Type and typed
    /// getters such as GetIntValue and GetBoolValue.
    /// </summary>
    public interface Variable
    {
        object Value { get; }
        string GetStringValue();
    }

    public interface RoomVariable : Variable
    {
    }

    public interface UserVariable : Variable
    {
    }

    internal sealed class SFSVariable : RoomVariable, UserVariable
    {
        internal SFSVariable(object value)
        {
            Value = value;
        }

        public object Value { get; }

        public string GetStringValue()
        {
            return Value as string;
        }

        // Variables travel as a JSON object {name: value}; strings, bools and numbers keep their type.
        internal static Dictionary<string, SFSVariable> FromJson(JObject json)
        {
            var variables = new Dictionary<string, SFSVariable>();
            if (json == null) return variables;
            foreach (var property in json.Properties())
            {
                object value = property.Value is JValue plain ? plain.Value : property.Value.ToString(Newtonsoft.Json.Formatting.None);
                if (value is long number && number >= int.MinValue && number <= int.MaxValue) value = (int)number;
                variables[property.Name] = new SFSVariable(value);
            }
            return variables;
        }
    }
}

namespace Sfs2X.Entities
{
    public interface Room
    {
        string Name { get; set; }
        RoomVariable GetVariable(string name);
    }

    public interface User
    {
        UserVariable GetVariable(string varName);
    }

    public interface IRoomManager
    {
        Room GetRoomByName(string name);
    }

    public interface IUserManager
    {
        User GetUserByName(string userName);
    }

    public class SFSRoom : Room
    {
        private readonly Dictionary<string, SFSVariable> variables;

        internal SFSRoom(string name, Dictionary<string, SFSVariable> variables)
        {
            Name = name;
            this.variables = variables;
        }

        public string Name { get; set; }

        internal List<SFSUser> Users { get; } = new List<SFSUser>();

        public RoomVariable GetVariable(string name)
        {
            return variables.TryGetValue(name, out var variable) ? variable : null;
        }
    }

    public class SFSUser : User
    {
        private readonly Dictionary<string, SFSVariable> variables;

        internal SFSUser(string name, bool isItMe, Dictionary<string, SFSVariable> variables)
        {
            Name = name;
            IsItMe = isItMe;
            this.variables = variables;
        }

        /// <summary>
        /// Internal here and absent from User, whereas the real User exposes Name publicly.
        /// </summary>
        internal string Name { get; }

        public bool IsItMe { get; }

        public UserVariable GetVariable(string varName)
        {
            return variables.TryGetValue(varName, out var variable) ? variable : null;
        }
    }

    internal sealed class SFSRoomManager : IRoomManager
    {
        private readonly Dictionary<string, SFSRoom> rooms = new Dictionary<string, SFSRoom>();

        public Room GetRoomByName(string name)
        {
            lock (rooms) return name != null && rooms.TryGetValue(name, out var room) ? room : null;
        }

        internal void Add(SFSRoom room)
        {
            lock (rooms) rooms[room.Name] = room;
        }

        internal void Remove(string name)
        {
            lock (rooms) rooms.Remove(name);
        }

        internal void Clear()
        {
            lock (rooms) rooms.Clear();
        }
    }

    internal sealed class SFSUserManager : IUserManager
    {
        private readonly Dictionary<string, SFSUser> users = new Dictionary<string, SFSUser>();

        public User GetUserByName(string userName)
        {
            lock (users) return userName != null && users.TryGetValue(userName, out var user) ? user : null;
        }

        internal void Add(SFSUser user)
        {
            lock (users) users[user.Name] = user;
        }

        internal void Clear()
        {
            lock (users) users.Clear();
        }
    }
}
