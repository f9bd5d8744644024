/*
 * Carries a smilyId sent from a seat, with the sender's name, id, avatar fields and an
 * in-the-money flag; numeric fields are non-nullable and read 0 when unset.
 */
using System;

namespace NorneVel.TableEvents.Model
{
    public class EmojiBean : BaseBean
    {
        public Boolean inTheMoney { get; set; }
        public int smilyId { get; set; }
        public int seatId { get; set; }
        public string timestamp { get; set; }
        public string userName { get; set; }
        public int userId { get; set; }
        public string activeAvatar { get; set; }
        public int avatarNumber { get; set; }
        public string avatarExternalImage { get; set; }
    }
}
