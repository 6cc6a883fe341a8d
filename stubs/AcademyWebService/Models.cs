// Stand-in for the academy's web service: the JSON shapes, named as the app's models name them.
namespace AcademyWebService
{
    public enum PersonType
    {
        Student = 1,
        Teacher = 2
    }

    /// <summary>
    /// A student or a teacher: whom a token names, or a message's maker or receiver.
    /// </summary>
    public readonly record struct Who(PersonType Type, int Id);

    /// <summary>
    /// Everything the service keeps; read from seed.json at start, then changed in memory only.
    /// Picture fields hold site-relative paths (/Files/x.jpg) and are made absolute when answered.
    /// </summary>
    public class Store
    {
        public List<TbNews> News { get; set; }
        public List<TbGalleryCategory> GalleryCats { get; set; }
        public List<TbGallery> Gallery { get; set; }
        public TbAboutUs About { get; set; }
        public ContactWays ContactWays { get; set; }
        public List<TbContactUs> ContactUs { get; set; } = new List<TbContactUs>();
        public List<Department> Departments { get; set; }
        public List<TbDays> Days { get; set; }
        public List<TbTeacher> Teachers { get; set; }
        public List<TbStudent> Students { get; set; }
        public List<Course> Courses { get; set; }
        public List<tbTimeManger> Times { get; set; }
        public List<Reg> Regs { get; set; }
        public List<TbNomre> NomreTypes { get; set; }
        public List<TbRegNomre> Nomres { get; set; }
        public List<tbAtt> Atts { get; set; }
        public List<TbtAtt> TeacherAtts { get; set; }
        public Dictionary<int, List<Hesab>> StudentHesab { get; set; }
        public Dictionary<int, List<Hesab>> TeacherHesab { get; set; }
        public List<TbFiles> Files { get; set; }
        public List<TbMessages> Messages { get; set; }
        public List<TeacherArt> Arts { get; set; }
        public List<TbTeacherArtCat> ArtCats { get; set; }
        public List<TbTeacherBiography> Biographies { get; set; }
    }

    public class Login
    {
        public int Id { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Name { get; set; }
        public string Pic { get; set; }
        public string Token { get; set; }
        public int LoginType { get; set; }
    }

    public record TbNews
    {
        public int NewsId { get; set; }
        public int? NewsCatId { get; set; }
        public string NewsTitle { get; set; }
        public string NewsText { get; set; }
        public string NewsPic { get; set; }
        public string NewsLink { get; set; }
        public string NewsDate { get; set; }
        public string NewsTime { get; set; }
        public byte? NewsActive { get; set; }
        public byte? NewsTop { get; set; }
        public byte? NewsSlide { get; set; }
        public byte? ViewLogin { get; set; }
        public Guid? NewsGuid { get; set; }
        public byte? NewsOrder { get; set; }
    }

    public class NewsShortInfo
    {
        public int NewsId { get; set; }
        public int? NewsCatId { get; set; }
        public string NewsTitle { get; set; }
        public string NewsPic { get; set; }
        public string NewsDate { get; set; }
    }

    public record TbGalleryCategory
    {
        public int GalleryCatId { get; set; }
        public string GalleryCatName { get; set; }
        public string GalleryImage { get; set; }
    }

    public record TbGallery
    {
        public int GalleryId { get; set; }
        public int? GalleryCatId { get; set; }
        public int? FileTypeId { get; set; }
        public string GalleryName { get; set; }
        public string GalleryAddress { get; set; }
        public string GalleryPreview { get; set; }
        public byte? ViewLogin { get; set; }
        public byte? Active { get; set; }
    }

    public class TbAboutUs
    {
        public int AboutId { get; set; }
        public string AboutTitle { get; set; }
        public string AboutText { get; set; }
    }

    public record ContactWays
    {
        public string Tell { get; set; }
        public string Email { get; set; }
        public string Telegram { get; set; }
        public string Instagram { get; set; }
        public string Logo { get; set; }
        public bool MerchantStatus { get; set; }
    }

    public class TbContactUs
    {
        public int ConId { get; set; }
        public string ConName { get; set; }
        public string ConTitle { get; set; }
        public string ConText { get; set; }
        public string ConEmail { get; set; }
        public string ConMobile { get; set; }
        public int? ConTypeId { get; set; }
        public string ConDate { get; set; }
        public string ConTime { get; set; }
    }

    public class Department
    {
        public int DId { get; set; }
        public string DName { get; set; }
    }

    /// <summary>
    /// The app's TbStudent, plus Pic (the picture's path), which the seed gives and the app ignores.
    /// </summary>
    public record TbStudent
    {
        public int sId { get; set; }
        public string sName { get; set; }
        public string sFamily { get; set; }
        public string sFatherName { get; set; }
        public string sShNum { get; set; }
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
        public string Pic { get; set; }
    }

    /// <summary>
    /// The app's TbTeacher, plus Pic as for TbStudent.
    /// </summary>
    public record TbTeacher
    {
        public int tId { get; set; }
        public string tName { get; set; }
        public string tFamily { get; set; }
        public string tShNum { get; set; }
        public string tCodeMeli { get; set; }
        public string tFatherName { get; set; }
        public string tBirthDate { get; set; }
        public string tAddress { get; set; }
        public string tTell { get; set; }
        public string tMob { get; set; }
        public string tSadere { get; set; }
        public string tNash { get; set; }
        public string tSex { get; set; }
        public string tStu { get; set; }
        public string tAccuntNum { get; set; }
        public int? tSalary { get; set; }
        public byte[] tPhoto { get; set; }
        public string tEmail { get; set; }
        public string tStartJob { get; set; }
        public bool? tUserLock { get; set; }
        public string tPassword { get; set; }
        public string tUserName { get; set; }
        public string tDiscr { get; set; }
        public int? tWebReg { get; set; }
        public int? tlock { get; set; }
        public string tMadrak { get; set; }
        public string tReshte { get; set; }
        public string tGerayesh { get; set; }
        public int? tNotSync { get; set; }
        public string Pic { get; set; }
    }

    public class StudentShortInformation
    {
        public int SId { get; set; }
        public string SName { get; set; }
        public string SFamily { get; set; }
        public string Image { get; set; }
        public int RegId { get; set; }
    }

    public class TeacherShortInfo
    {
        public int TId { get; set; }
        public string TName { get; set; }
        public string TFamily { get; set; }
        public string TShNum { get; set; }
        public string Image { get; set; }
    }

    /// <summary>
    /// A course as kept; answered as ShortRegInfo rows. cLock 0 is open.
    /// </summary>
    public class Course
    {
        public int CId { get; set; }
        public string CrName { get; set; }
        public int? TId { get; set; }
        public int? DId { get; set; }
        public string CFasl { get; set; }
        public string CTotalTime { get; set; }
        public string CSDate { get; set; }
        public string CEDate { get; set; }
        public long? CShKol { get; set; }
        public long? RBookPrice { get; set; }
        public string GroupName { get; set; }
        public string Pic { get; set; }
        public string cLink { get; set; }
        public string MajaziLink { get; set; }
        public int cLock { get; set; }
    }

    public class ShortRegInfo
    {
        public int RId { get; set; }
        public int? SId { get; set; }
        public int? CId { get; set; }
        public string CrName { get; set; }
        public string TeacherName { get; set; }
        public int? TId { get; set; }
        public string CFasl { get; set; }
        public string CTotalTime { get; set; }
        public string CSDate { get; set; }
        public string CEDate { get; set; }
        public string RDate { get; set; }
        public string RSdate { get; set; }
        public int? RCount { get; set; }
        public int? Rlock { get; set; }
        public string StRlock { get; set; }
        public string RDisc { get; set; }
        public long? CShKol { get; set; }
        public long? RShDar { get; set; }
        public string DepartmentName { get; set; }
        public string GroupName { get; set; }
        public long? RBookPrice { get; set; }
        public string Pic { get; set; }
        public string cLink { get; set; }
        public string MajaziLink { get; set; }
    }

    /// <summary>
    /// A registration as kept. RShDar 0 with Rlock 5 is unpaid.
    /// </summary>
    public class Reg
    {
        public int RId { get; set; }
        public int SId { get; set; }
        public int CId { get; set; }
        public string RDate { get; set; }
        public string RSdate { get; set; }
        public int? RCount { get; set; }
        public int? Rlock { get; set; }
        public long? RShDar { get; set; }
        public string RDisc { get; set; }
    }

    public class TbDays
    {
        public int DyId { get; set; }
        public string DyName { get; set; }
    }

    public record tbTimeManger
    {
        public int tmId { get; set; }
        public int? rId { get; set; }
        public int? cId { get; set; }
        public string tmStartTime { get; set; }
        public string tmEndTime { get; set; }
        public string tmStu { get; set; }
        public int? dyId { get; set; }
        public string tmDate { get; set; }
        public string tmType { get; set; }
        public int? tmOnlineLock { get; set; }
        public TbDays Day { get; set; }
    }

    public class TbNomre
    {
        public int NId { get; set; }
        public string NName { get; set; }
        public double? NMin { get; set; }
    }

    public record TbRegNomre
    {
        public int RnId { get; set; }
        public int? RId { get; set; }
        public int? NId { get; set; }
        public string RnNomre { get; set; }
        public int? AdId { get; set; }
        public byte? IsWeb { get; set; }
        public DateTime? RnDate { get; set; }
        public string NomreTitle { get; set; }
        public TbNomre NomreType { get; set; }
    }

    public class tbAtt
    {
        public int atId { get; set; }
        public int? rId { get; set; }
        public string atMojaz { get; set; }
        public string atNMojaz { get; set; }
        public string atHozor { get; set; }
        public int? atCount { get; set; }
        public string atDateSh { get; set; }
        public DateTime? atDateMi { get; set; }
    }

    /// <summary>
    /// A teacher's check-in and check-out; the seed gives TAttStart and TAttEnd (none before the
    /// check-out), the rest is worked out from them at start.
    /// </summary>
    public class TbtAtt
    {
        public int TAttId { get; set; }
        public int? TId { get; set; }
        public string TAttdate { get; set; }
        public DateTime? TAttStart { get; set; }
        public DateTime? TAttEnd { get; set; }
        public int? TAttTotal { get; set; }
        public long? TAttDelay { get; set; }
        public long? TAttAddTime { get; set; }
        public string TAttDisc { get; set; }
        public string TAttStartTime { get; set; }
        public int? AdId { get; set; }
        public string strTAttStart { get; set; }
        public string strTAttEnd { get; set; }
    }

    public class Hesab
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Date { get; set; }
        public string Amount { get; set; }
        public string Type { get; set; }
    }

    public class TbFiles
    {
        public int FileId { get; set; }
        public string FileName { get; set; }
        public string FileAddress { get; set; }
        public int? FileTypeId { get; set; }
        public int? AdId { get; set; }
        public int? SId { get; set; }
        public int? TId { get; set; }
    }

    public class UploadFile
    {
        public byte[] File { get; set; }
        public string FileTitle { get; set; }
        public string FileName { get; set; }
        public int FileTypeId { get; set; }
        public PersonType PersonType { get; set; }
        public int PersonId { get; set; }
    }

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
    }

    public class Conversation
    {
        public int PId { get; set; }
        public PersonType PersonType { get; set; }
        public string PName { get; set; }
        public string PImage { get; set; }
        public int UnseenMessage { get; set; }
    }

    /// <summary>
    /// An article, kept and answered in this shape: ArtType 1 the academy's own (no group), 2 a
    /// teacher's (in a group tied to one of the teacher's courses).
    /// </summary>
    public record TeacherArt
    {
        public int TArtId { get; set; }
        public int? TArtCatId { get; set; }
        public string TArtTitle { get; set; }
        public string TArtText { get; set; }
        public string TArtPic { get; set; }
        public string RegDate { get; set; }
        public byte? TArtAllow { get; set; }
        public string ArtCatName { get; set; }
        public int ArtType { get; set; }
        public int CId { get; set; }
        public string CrName { get; set; }
        public byte[] TArtPicByte { get; set; }
    }

    public class TbTeacherArtCat
    {
        public int TArtCatId { get; set; }
        public string TArtCatName { get; set; }
        public int? CId { get; set; }
    }

    public class TeacherArtCat
    {
        public int TArtCatId { get; set; }
        public string TArtCatName { get; set; }
        public int? CId { get; set; }
        public string CourseName { get; set; }
        public int ArtCount { get; set; }
    }

    public class TbTeacherBiography
    {
        public int TbId { get; set; }
        public int? TId { get; set; }
        public string TbText { get; set; }
        public string TbExpertise { get; set; }
    }
}
