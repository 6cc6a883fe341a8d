/*
 * Full student record: identity, contact, family, enrolment and account fields, mostly strings,
 * with nullable numeric and bool values for fields that may be unset.
 */
namespace AcademyMobileApp.Models
{
   public class TbStudent
    {
        public int sId { get; set; }
        public string sName { get; set; }
        public string sFamily { get; set; }
        public string sFatherName { get; set; }
        public string sShNum { get; set; }
        /// <summary>
        /// sBirthDate, like sDateBegin, sDateEnd and sDate, is a plain string, so no date parsing
        /// or validation happens in this class.
        /// </summary>
        public string sBirthDate { get; set; }
        public string sSex { get; set; }
        public string sStu { get; set; }
        public string sDin { get; set; }
        public string sMadrak { get; set; }
        public string sAddress { get; set; }
        public string sTell { get; set; }
        public string sMob { get; set; }
        public string sEmail { get; set; }
        public string sCodeMeli { get; set; }
        public long? sStuNum { get; set; }
        public string sAccuntNum { get; set; }
        public string sHow { get; set; }
        public string sJob { get; set; }
        public string sMeliat { get; set; }
        public string sSadere { get; set; }
        /// <summary>
        /// sphoto holds raw image bytes, whereas summary models such as StudentShortInformation
        /// carry an Image string instead.
        /// </summary>
        public byte[] sphoto { get; set; }
        public string sMamMob { get; set; }
        public string sDadMob { get; set; }
        public string sDateBegin { get; set; }
        public string sDateEnd { get; set; }
        public decimal? sMoadel { get; set; }
        public string sBranch { get; set; }
        public string sEmTell2 { get; set; }
        public string sEmTell1 { get; set; }
        public int? sWebReg { get; set; }
        /// <summary>
        /// Flags differ in type: sUserLock is bool? while sWebReg, sBlackList, issedit, sConsult
        /// and sSpesical are int?, so callers must compare each one according to its own type.
        /// </summary>
        public bool? sUserLock { get; set; }
        public string sPassWord { get; set; }
        public string sUserName { get; set; }
        public string sDiscr { get; set; }
        public string sLastDoreName { get; set; }
        public string sIsCerti { get; set; }
        public int? sBlackList { get; set; }
        public int? issedit { get; set; }
        public string sMomJob { get; set; }
        public string sFamilyJob { get; set; }
        public string sDate { get; set; }
        public int? sConsult { get; set; }
        public int? sSpesical { get; set; }
    }
}
