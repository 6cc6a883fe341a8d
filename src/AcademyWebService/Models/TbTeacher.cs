/*
 * Plain data class whose properties describe one teacher record: identity and contact text, login
 * fields, a photo as raw bytes, and several optional numeric and boolean flags. It has no
 * behaviour of its own, so any validation or conversion of these values has to happen in the code
 * that fills or reads it.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace AcademyWebService.Models
{
    public class TbTeacher
    {
        public int tId { get; set; }
        public string tName { get; set; }
        public string tFamily { get; set; }
        public string tShNum { get; set; }
        public string tCodeMeli { get; set; }
        public string tFatherName { get; set; }
        /// <summary>
        /// The birth date is kept as a plain string, so nothing here checks or parses its format.
        /// </summary>
        public string tBirthDate { get; set; }
        public string tAddress { get; set; }
        public string tTell { get; set; }
        public string tMob { get; set; }
        public string tSadere { get; set; }
        public string tNash { get; set; }
        public string tSex { get; set; }
        public string tStu { get; set; }
        public string tAccuntNum { get; set; }
        /// <summary>
        /// Because the type is nullable, a missing salary stays null rather than becoming zero.
        /// </summary>
        public int? tSalary { get; set; }
        public byte[] tPhoto { get; set; }
        public string tEmail { get; set; }
        public string tStartJob { get; set; }
        /// <summary>
        /// This flag has three states: true, false, or null when unset.
        /// </summary>
        public bool? tUserLock { get; set; }
        public string tPassword { get; set; }
        public string tUserName { get; set; }
        public string tDiscr { get; set; }
        /// <summary>
        /// These nullable ints can each be null as well as any number.
        /// </summary>
        public int? tWebReg { get; set; }
        public int? tlock { get; set; }
        public string tMadrak { get; set; }
        public string tReshte { get; set; }
        public string tGerayesh { get; set; }
        public int? tNotSync { get; set; }
    }
}
