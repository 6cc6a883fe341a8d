/*
 * Message record whose sender and receiver ids are split into separate S, T and Ad columns, with
 * string date and time and nullable byte seen and delete markers.
 */
namespace AcademyMobileApp.Models
{
   public class TbMessages
    {
        public int MsgId { get; set; }
        public string MsgTitle { get; set; }
        public string MsgText { get; set; }
        public int? SIdMaker { get; set; }
        public int? TIdMaker { get; set; }
        public int? AdIdMaker { get; set; }
        public int? SIdReceiver { get; set; }
        public int? TIdReceiver { get; set; }
        public int? AdIdReceiver { get; set; }
        public string Date { get; set; }
        public string Time { get; set; }
        public byte? IsSeen { get; set; }
        public byte? DelMaker { get; set; }
        public byte? DelReceiver { get; set; }

        /// <summary>
        /// These four bools are separate from the byte? columns above, and nothing in this class
        /// keeps Seen or UnSeen in step with IsSeen.
        /// </summary>
        public bool Sent { get; set; }
        public bool Receive { get; set; }
        public bool Seen { get; set; }
        public bool UnSeen { get; set; }

    }
}
