// Stand-in for the academy's web service: the endpoints of shared/api.md and the queries behind them.
using System.Net;
using System.Security.Cryptography;

namespace AcademyWebService
{
    public sealed partial class AcademyService
    {
        const string Html = "text/html; charset=utf-8";

        void MapRoutes()
        {
            var open = _app.MapGroup("/api");
            var api = _app.MapGroup("/api").AddEndpointFilter((context, next) => _user == null ? ValueTask.FromResult<object>(Results.Unauthorized()) : next(context));
            MapPublic(open);
            MapCourses(api);
            MapGradesAndAccounts(api);
            MapArticles(api);
            MapFilesAndMessages(api);
        }

        void MapPublic(RouteGroupBuilder open)
        {
            open.MapPost("/Aut", (Login login) =>
            {
                var found = login.LoginType == 1
                    ? _db.Students.Where(s => Same(s.sUserName, login.UserName) && Same(s.sPassWord, login.Password) && s.sUserLock != true)
                        .Select(s => new Login { Id = s.sId, Name = s.sName + " " + s.sFamily, Pic = Pic(s.Pic) }).FirstOrDefault()
                    : _db.Teachers.Where(t => login.LoginType == 2 && Same(t.tUserName, login.UserName) && Same(t.tPassword, login.Password) && t.tUserLock != true)
                        .Select(t => new Login { Id = t.tId, Name = t.tName + " " + t.tFamily, Pic = Pic(t.Pic) }).FirstOrDefault();
                if (found == null)
                {
                    return Results.Json(new { }, statusCode: 401);
                }
                found.UserName = login.UserName;
                found.Password = login.Password;
                found.LoginType = login.LoginType;
                found.Token = Convert.ToHexString(RandomNumberGenerator.GetBytes(20));
                _tokens[found.Token] = new Who((PersonType)login.LoginType, found.Id);
                return Results.Ok(found);
            });
            open.MapGet("/Aut/CheckToken", () => _user != null);

            open.MapGet("/Sliders", () => _db.News.Where(n => n.NewsSlide == 1).OrderByDescending(n => n.NewsId).Select(n => n with { NewsPic = Pic(n.NewsPic) }).ToList());
            open.MapGet("/NewsTop/TopNewsList", (int pageIndex, int pageSize) => Page(TopNews().Select(n =>
                new NewsShortInfo { NewsId = n.NewsId, NewsCatId = n.NewsCatId, NewsTitle = n.NewsTitle, NewsPic = Pic(n.NewsPic), NewsDate = n.NewsDate }), pageIndex, pageSize));
            open.MapGet("/NewsTop/TopNewsListCount", () => TopNews().Count());
            open.MapGet("/NewsPublic/{id:int}", (int id) => _db.News.FirstOrDefault(n => n.NewsId == id) is TbNews news ? Results.Ok(news with { NewsPic = Pic(news.NewsPic) }) : Results.NotFound());

            open.MapGet("/BestStudent/BestStudentList", (int pageIndex, int pageSize) => Page(BestStudents().Select(s => Short(s, 0)), pageIndex, pageSize));
            open.MapGet("/BestStudent/BestStudentCount", () => BestStudents().Count());
            open.MapGet("/Teacher/Teachers", (int pageIndex, int pageSize) => Page(_db.Teachers.Select(t =>
                new TeacherShortInfo { TId = t.tId, TName = t.tName, TFamily = t.tFamily, TShNum = t.tShNum, Image = Pic(t.Pic) }), pageIndex, pageSize));
            open.MapGet("/Teacher/TeachersCount", () => _db.Teachers.Count);
            // Archive is not a filter here: the app asks the count with 1 and the list with 0.
            open.MapGet("/Course/TopCourseList", (int pageIndex, int pageSize, string key) => Page(Courses(0, key, 0, 0).Select(c => Row(c, null)), pageIndex, pageSize));
            open.MapGet("/Course/TopCourseListCount", (string key) => Courses(0, key, 0, 0).Count());
            // The course list, its count and a course's times are open to guests too (the menu and the
            // teachers list show them before login); a student's token marks the rows already registered.
            open.MapGet("/Course/GetAllCourse", (int cLock, int pageIndex, int pageSize, string key, int tid, int did) => Page(Courses(cLock, key, tid, did).Select(c => Row(c, MyReg(c.CId))), pageIndex, pageSize));
            open.MapGet("/Course/GetAllCourseCount", (int cLock, string key, int tid, int did) => Courses(cLock, key, tid, did).Count());
            // The app may send cid= with no value (a course without an id): no times then.
            open.MapGet("/Course/GetAllTime", (string cid) => Times(int.TryParse(cid, out int id) ? id : 0, null));
            open.MapGet("/Department/DepartmentListCount", () => _db.Departments.Count);

            open.MapGet("/About", () => _db.About);
            open.MapGet("/ContactUs/GetContactWays", () => _db.ContactWays with { Logo = Pic(_db.ContactWays.Logo) });
            open.MapPost("/ContactUs", (TbContactUs body) =>
            {
                if (string.IsNullOrWhiteSpace(body.ConText))
                {
                    return Results.BadRequest();
                }
                body.ConId = NextId(_db.ContactUs, c => c.ConId);
                body.ConDate = Shamsi(DateTime.Now);
                _db.ContactUs.Add(body);
                return Results.Ok();
            });

            open.MapGet("/Gallery/GetAllGalleryCat", (int pageIndex, int pageSize) => Page(_db.GalleryCats.Select(c => c with { GalleryImage = Pic(c.GalleryImage) }), pageIndex, pageSize));
            open.MapGet("/Gallery/GetAllGalleryCatCount", () => _db.GalleryCats.Count);
            open.MapGet("/Gallery/GetGalleryByCatId", (int catId, int pageIndex, int pageSize) => Page(Photos(catId).Select(g =>
                g with { GalleryAddress = Pic(g.GalleryAddress), GalleryPreview = Pic(g.GalleryPreview) }), pageIndex, pageSize));
            open.MapGet("/Gallery/GetGalleryByCatIdCount", (int catId) => Photos(catId).Count());

            // Sign-up answers raw text: Ok, EC (national code taken) or EU (user name taken).
            open.MapPost("/Student", (TbStudent body) =>
            {
                if (string.IsNullOrWhiteSpace(body.sUserName) || string.IsNullOrWhiteSpace(body.sPassWord) || string.IsNullOrWhiteSpace(body.sCodeMeli))
                {
                    return Results.Text("Er", statusCode: 400);
                }
                if (_db.Students.Any(s => s.sCodeMeli == body.sCodeMeli.Trim()))
                {
                    return Results.Text("EC");
                }
                if (_db.Students.Any(s => Same(s.sUserName, body.sUserName.Trim())))
                {
                    return Results.Text("EU");
                }
                _db.Students.Add(body with
                {
                    sId = NextId(_db.Students, s => s.sId),
                    sUserName = body.sUserName.Trim(),
                    sCodeMeli = body.sCodeMeli.Trim(),
                    sPassWord = body.sPassWord.ToLowerInvariant(),
                    sDate = Shamsi(DateTime.Now),
                    sWebReg = 1,
                    Pic = "/Files/nophoto.png"
                });
                return Results.Text("Ok");
            });

            // The billing stand-in: never pays, so the app always reads a result other than Ok.
            open.MapGet("/Payment", (string regId, string amount) => Results.Text(
                "<!DOCTYPE html><html dir=\"rtl\"><head><meta charset=\"utf-8\"><title>درگاه پرداخت</title></head><body>" +
                $"<h3>درگاه پرداخت آزمایشی</h3><p>ثبت نام {WebUtility.HtmlEncode(regId)}، مبلغ {WebUtility.HtmlEncode(amount)} ریال</p>" +
                "<p>این درگاه نمونه است و پرداختی انجام نمی شود.</p><input type=\"hidden\" id=\"txtPayResult\" value=\"NotPaid\" /></body></html>", Html));
        }

        void MapCourses(RouteGroupBuilder api)
        {
            api.MapGet("/Register/GetAllTime", (int rid) => Times(_db.Regs.FirstOrDefault(r => r.RId == rid)?.CId ?? 0, rid));

            api.MapGet("/Register/GetAllReg", (int sid, int pageIndex, int pageSize) => Page(_db.Regs.Where(r => r.SId == sid).Select(RegRow), pageIndex, pageSize));
            api.MapGet("/Register/GetAllRegCount", (int sid) => _db.Regs.Count(r => r.SId == sid));
            api.MapGet("/Register/GetReg", (int rid) => _db.Regs.FirstOrDefault(r => r.RId == rid) is Reg reg ? Results.Ok(RegRow(reg)) : Results.NotFound());
            api.MapPost("/Register", (ShortRegInfo body) =>
            {
                var course = _db.Courses.FirstOrDefault(c => c.CId == body.CId && c.cLock == 0);
                if (course == null || _user != new Who(PersonType.Student, body.SId ?? 0) || _db.Regs.Any(r => r.CId == body.CId && r.SId == body.SId))
                {
                    body.RId = 0;
                    return Results.BadRequest(body);
                }
                var reg = new Reg { RId = NextId(_db.Regs, r => r.RId), SId = body.SId.Value, CId = course.CId, RDate = Shamsi(DateTime.Now), RSdate = course.CSDate, Rlock = 5, RShDar = 0 };
                _db.Regs.Add(reg);
                return Results.Ok(Row(course, reg));
            });
            // Only an unpaid registration may be cancelled.
            api.MapGet("/Register/DeleteReg", (int rid) => _db.Regs.RemoveAll(r => r.RId == rid && r.RShDar == 0 && r.Rlock == 5) > 0);
            api.MapGet("/Register/StudentList", (int cid, int pageIndex, int pageSize, string key) => Page(CourseStudents(cid, key), pageIndex, pageSize));
            api.MapGet("/Register/StudentListCount", (int cid, string key) => CourseStudents(cid, key).Count());

            // Profiles: the password is never sent out, and a PUT keeps it (and the user name).
            api.MapGet("/Student/{id:int}", (int id) => _db.Students.FirstOrDefault(s => s.sId == id) is TbStudent s ? Results.Ok(s with { sPassWord = null }) : Results.NotFound());
            api.MapPut("/Student/{id:int}", (int id, TbStudent body) =>
            {
                int i = _db.Students.FindIndex(s => s.sId == id);
                if (i < 0)
                {
                    return Results.NotFound();
                }
                var old = _db.Students[i];
                _db.Students[i] = body with { sId = id, sUserName = old.sUserName, sPassWord = string.IsNullOrEmpty(body.sPassWord) ? old.sPassWord : body.sPassWord.ToLowerInvariant(), Pic = old.Pic };
                return Results.Ok(_db.Students[i] with { sPassWord = null });
            });
            api.MapGet("/Teacher/{id:int}", (int id) => _db.Teachers.FirstOrDefault(t => t.tId == id) is TbTeacher t ? Results.Ok(t with { tPassword = null }) : Results.NotFound());
            api.MapPut("/Teacher/{id:int}", (int id, TbTeacher body) =>
            {
                int i = _db.Teachers.FindIndex(t => t.tId == id);
                if (i < 0)
                {
                    return Results.NotFound();
                }
                var old = _db.Teachers[i];
                _db.Teachers[i] = body with { tId = id, tUserName = old.tUserName, tPassword = string.IsNullOrEmpty(body.tPassword) ? old.tPassword : body.tPassword.ToLowerInvariant(), Pic = old.Pic };
                return Results.Ok(_db.Teachers[i] with { tPassword = null });
            });
            api.MapGet("/Teacher/TeacherBiography", (int tid) => _db.Biographies.FirstOrDefault(b => b.TId == tid));
            api.MapPost("/Teacher/UpdateTeacherBiography", (TbTeacherBiography body) =>
            {
                body.TId ??= _user.Value.Id;
                var old = _db.Biographies.FirstOrDefault(b => b.TId == body.TId);
                if (old == null)
                {
                    body.TbId = NextId(_db.Biographies, b => b.TbId);
                    _db.Biographies.Add(body);
                }
                else
                {
                    old.TbText = body.TbText;
                    old.TbExpertise = body.TbExpertise;
                }
                return Results.Ok();
            });
        }

        void MapGradesAndAccounts(RouteGroupBuilder api)
        {
            api.MapGet("/Att/GetAll", (int rid) => _db.Atts.Where(a => a.rId == rid).ToList());
            api.MapGet("/TeacherAtt/GetAllbyTid", (int tid, int pageIndex, int pageSize, string key) => Page(TeacherAtts(tid, key), pageIndex, pageSize));
            api.MapGet("/TeacherAtt/GetAllbyTidCount", (int tid, string key) => TeacherAtts(tid, key).Count());
            api.MapGet("/HesabStudent/GetHesab", (int sId, int pageIndex, int pageSize) => Page(Ledger(_db.StudentHesab, sId), pageIndex, pageSize));
            api.MapGet("/HesabStudent/GetHesabCount", (int sId) => Ledger(_db.StudentHesab, sId).Count);
            api.MapGet("/HesabTeacher/GetHesab", (int tId, int pageIndex, int pageSize) => Page(Ledger(_db.TeacherHesab, tId), pageIndex, pageSize));
            api.MapGet("/HesabTeacher/GetHesabCount", (int tId) => Ledger(_db.TeacherHesab, tId).Count);

            api.MapGet("/Nomre/GetNomreType", () => _db.NomreTypes);
            api.MapGet("/Nomre/GetAllNomre", (int rid) => _db.Nomres.Where(n => n.RId == rid).Select(n =>
            {
                var type = _db.NomreTypes.FirstOrDefault(t => t.NId == n.NId);
                return n with { NomreType = type, NomreTitle = type?.NName };
            }).ToList());
            api.MapPost("/Nomre", (TbRegNomre body) =>
            {
                if (!_db.Regs.Any(r => r.RId == body.RId) || !_db.NomreTypes.Any(t => t.NId == body.NId) || string.IsNullOrWhiteSpace(body.RnNomre))
                {
                    return Results.BadRequest();
                }
                _db.Nomres.Add(body with { RnId = NextId(_db.Nomres, n => n.RnId), RnDate = DateTime.Now, IsWeb = 1, NomreTitle = null, NomreType = null });
                return Results.Ok();
            });
            api.MapGet("/Nomre/DeleteNomre", (int rnid) => _db.Nomres.RemoveAll(n => n.RnId == rnid) > 0);
        }

        void MapArticles(RouteGroupBuilder api)
        {
            api.MapGet("/Art/GetAllAdminArt", (int pageIndex, int pageSize, string key) => Page(Arts(a => a.ArtType == 1, key), pageIndex, pageSize));
            api.MapGet("/Art/GetAllAdminArtCount", (string key) => Arts(a => a.ArtType == 1, key).Count());
            api.MapGet("/Art/GetArtDetials", (int artId) => ArtText(artId));
            api.MapGet("/Course/GetAllCourseArt", (int cId, int pageIndex, int pageSize, string key) => Page(Arts(a => a.CId == cId, key), pageIndex, pageSize));
            api.MapGet("/Course/GetAllCourseArtCount", (int cId, string key) => Arts(a => a.CId == cId, key).Count());
            api.MapGet("/Course/GetCourseArtDetials", (int tArtId) => ArtText(tArtId));
            api.MapGet("/Art/GetAllTeacherArt", (int tId, int pageIndex, int pageSize, string key) => Page(Arts(a => CourseOf(a.CId)?.TId == tId, key), pageIndex, pageSize));
            api.MapGet("/Art/GetAllTeacherArtCount", (int tId, string key) => Arts(a => CourseOf(a.CId)?.TId == tId, key).Count());
            api.MapGet("/Art/GetTeacherArtDetials", (int artId) => ArtText(artId));
            api.MapGet("/Art/GetAllTeacherArtGroup", (int tId, int pageIndex, int pageSize, string key) => Page(ArtGroups(tId, key), pageIndex, pageSize));
            api.MapGet("/Art/GetAllTeacherArtGroupCount", (int tId, string key) => ArtGroups(tId, key).Count());

            // Writing is the token's teacher's own: the group's course must be one of theirs.
            api.MapPost("/Art/PostTeacherArt", (TeacherArt body) =>
            {
                if (!MyCourse(Group(body.TArtCatId)?.CId) || string.IsNullOrWhiteSpace(body.TArtTitle))
                {
                    return Results.BadRequest();
                }
                string pic = body.TArtPicByte == null ? null : Save(body.TArtPicByte, ".jpg");
                _db.Arts.Add(new TeacherArt
                {
                    TArtId = NextId(_db.Arts, a => a.TArtId),
                    TArtCatId = body.TArtCatId,
                    TArtTitle = body.TArtTitle,
                    TArtText = body.TArtText,
                    TArtPic = pic,
                    RegDate = Shamsi(DateTime.Now),
                    TArtAllow = 1,
                    ArtType = 2
                });
                return Results.Ok();
            });
            api.MapPut("/Art/PutTeacherArt/{id:int}", (int id, TeacherArt body) =>
            {
                var art = _db.Arts.FirstOrDefault(a => a.TArtId == id && a.ArtType == 2);
                if (art == null || !MyCourse(Group(art.TArtCatId)?.CId) || !MyCourse(Group(body.TArtCatId)?.CId) || string.IsNullOrWhiteSpace(body.TArtTitle))
                {
                    return Results.BadRequest();
                }
                art.TArtCatId = body.TArtCatId;
                art.TArtTitle = body.TArtTitle;
                art.TArtText = body.TArtText;
                art.TArtPic = body.TArtPicByte == null ? art.TArtPic : Save(body.TArtPicByte, ".jpg");
                return Results.Ok();
            });
            api.MapDelete("/Art/DeleteTeacherArt/{id:int}", (int id) =>
            {
                var art = _db.Arts.FirstOrDefault(a => a.TArtId == id && a.ArtType == 2);
                if (art == null || !MyCourse(Group(art.TArtCatId)?.CId))
                {
                    return Results.NotFound();
                }
                _db.Arts.Remove(art);
                return Results.Ok();
            });
            api.MapPost("/Art/PostTeacherArtGroup", (TbTeacherArtCat body) =>
            {
                if (!MyCourse(body.CId) || string.IsNullOrWhiteSpace(body.TArtCatName))
                {
                    return Results.BadRequest();
                }
                body.TArtCatId = NextId(_db.ArtCats, g => g.TArtCatId);
                _db.ArtCats.Add(body);
                return Results.Ok();
            });
            api.MapPut("/Art/PutTeacherArtGroup/{id:int}", (int id, TbTeacherArtCat body) =>
            {
                var group = Group(id);
                if (group == null || !MyCourse(group.CId) || !MyCourse(body.CId) || string.IsNullOrWhiteSpace(body.TArtCatName))
                {
                    return Results.BadRequest();
                }
                group.TArtCatName = body.TArtCatName;
                group.CId = body.CId;
                return Results.Ok();
            });
            // A group that still holds articles is not deleted.
            api.MapDelete("/Art/DeleteTeacherArtCat/{id:int}", (int id) =>
            {
                var group = Group(id);
                if (group == null || !MyCourse(group.CId))
                {
                    return Results.NotFound();
                }
                if (_db.Arts.Any(a => a.TArtCatId == id))
                {
                    return Results.Conflict("این گروه مقاله دارد");
                }
                _db.ArtCats.Remove(group);
                return Results.Ok();
            });
        }

        void MapFilesAndMessages(RouteGroupBuilder api)
        {
            api.MapGet("/Files/GetAll", (int id, PersonType personType, int pageIndex, int pageSize, string searchkey) => Page(FilesOf(id, personType, searchkey), pageIndex, pageSize));
            api.MapGet("/Files/GetAllCount", (int id, PersonType personType, string searchkey) => FilesOf(id, personType, searchkey).Count());
            api.MapPost("/Files/UploadFile", (UploadFile body) =>
            {
                if (body.File == null || body.File.Length == 0 || (body.PersonType != PersonType.Student && body.PersonType != PersonType.Teacher))
                {
                    return Results.BadRequest();
                }
                _db.Files.Add(new TbFiles
                {
                    FileId = NextId(_db.Files, f => f.FileId),
                    FileName = string.IsNullOrWhiteSpace(body.FileTitle) ? body.FileName : body.FileTitle,
                    FileAddress = Save(body.File, Path.GetExtension(body.FileName ?? "")),
                    FileTypeId = body.FileTypeId,
                    SId = body.PersonType == PersonType.Student ? body.PersonId : null,
                    TId = body.PersonType == PersonType.Teacher ? body.PersonId : null
                });
                return Results.Ok();
            });
            api.MapDelete("/Files/DeleteFile/{id:int}", (int id) =>
            {
                var file = _db.Files.FirstOrDefault(f => f.FileId == id);
                if (file == null)
                {
                    return Results.NotFound();
                }
                _db.Files.Remove(file);
                File.Delete(Path.Combine(_folder, Path.GetFileName(file.FileAddress)));
                return Results.Ok();
            });

            api.MapGet("/Message/GetAll", (int pid, PersonType personType, PersonType conversationPersonType, int pageIndex, int pageSize, string key) =>
                Page(Conversations(new Who(personType, pid), conversationPersonType, key), pageIndex, pageSize));
            api.MapGet("/Message/GetAllCount", (int pid, PersonType personType, PersonType conversationPersonType, string key) => Conversations(new Who(personType, pid), conversationPersonType, key).Count());
            api.MapGet("/Message/DeleteConversation", (int pId, PersonType personType, int conversationpId, PersonType conversationPersonType) =>
            {
                var me = new Who(personType, pId);
                foreach (var m in Between(me, new Who(conversationPersonType, conversationpId)))
                {
                    if (Maker(m) == me)
                    {
                        m.DelMaker = 1;
                    }
                    else
                    {
                        m.DelReceiver = 1;
                    }
                }
                return true;
            });
            // Reading a page marks the messages in it that the reader received as seen.
            api.MapGet("/Message/AllMessage", (int pId, PersonType personType, int conversationpId, PersonType conversationPersonType, int pageIndex, int pageSize) =>
            {
                var me = new Who(personType, pId);
                var page = Page(Between(me, new Who(conversationPersonType, conversationpId)), pageIndex, pageSize);
                page.Where(m => Receiver(m) == me).ToList().ForEach(m => m.IsSeen = 1);
                return page;
            });
            api.MapGet("/Message/AllMessageCount", (int pId, PersonType personType, int conversationpId, PersonType conversationPersonType) =>
                Between(new Who(personType, pId), new Who(conversationPersonType, conversationpId)).Count);
            api.MapPost("/Message/SendMessage", (TbMessages body) =>
            {
                bool oneMaker = (body.SIdMaker == null) != (body.TIdMaker == null);
                bool oneReceiver = (body.SIdReceiver == null) != (body.TIdReceiver == null);
                if (!oneMaker || !oneReceiver || Person(Receiver(body)).Name == null || string.IsNullOrWhiteSpace(body.MsgText))
                {
                    return Results.BadRequest();
                }
                body.MsgId = NextId(_db.Messages, m => m.MsgId);
                body.IsSeen = 0;
                body.DelMaker = 0;
                body.DelReceiver = 0;
                body.Date ??= Shamsi(DateTime.Now);
                body.Time ??= DateTime.Now.ToString("HH:mm");
                _db.Messages.Add(body);
                return Results.Ok();
            });
            // A soft delete on the asking side: the maker's when sent, else the receiver's.
            api.MapGet("/Message/DeleteMessage", (int messageId, PersonType personType, bool sent) =>
            {
                var m = _db.Messages.FirstOrDefault(x => x.MsgId == messageId);
                if (m == null)
                {
                    return false;
                }
                if (sent)
                {
                    m.DelMaker = 1;
                }
                else
                {
                    m.DelReceiver = 1;
                }
                return true;
            });
        }

        static bool Same(string a, string b) => string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);

        IEnumerable<TbNews> TopNews() => _db.News.Where(n => n.NewsTop == 1).OrderByDescending(n => n.NewsId);

        IEnumerable<TbStudent> BestStudents() => _db.Students.Where(s => s.sMoadel >= 17).OrderByDescending(s => s.sMoadel);

        IEnumerable<TbGallery> Photos(int catId) => _db.Gallery.Where(g => g.GalleryCatId == catId);

        StudentShortInformation Short(TbStudent s, int regId) => new StudentShortInformation { SId = s.sId, SName = s.sName, SFamily = s.sFamily, Image = Pic(s.Pic), RegId = regId };

        Course CourseOf(int? cId) => _db.Courses.FirstOrDefault(c => c.CId == cId);

        // The key matches the course's, its teacher's or its department's name.
        IEnumerable<Course> Courses(int cLock, string key, int tid, int did) => _db.Courses.Where(c => c.cLock == cLock && (tid == 0 || c.TId == tid) && (did == 0 || c.DId == did)
            && (Has(c.CrName, key) || Has(Person(new Who(PersonType.Teacher, c.TId ?? 0)).Name, key) || Has(_db.Departments.FirstOrDefault(d => d.DId == c.DId)?.DName, key)));

        // The asking student's registration in a course, so a course row shows it.
        Reg MyReg(int cId) => _user?.Type == PersonType.Student ? _db.Regs.FirstOrDefault(r => r.CId == cId && r.SId == _user.Value.Id) : null;

        ShortRegInfo RegRow(Reg reg) => Row(CourseOf(reg.CId), reg);

        /// <summary>
        /// A course as the app's ShortRegInfo, with the registration's part when there is one. The
        /// class links go only to a paid registration and to the course's own teacher.
        /// </summary>
        ShortRegInfo Row(Course c, Reg reg)
        {
            bool paid = reg != null && reg.RShDar != 0;
            bool links = paid || _user == new Who(PersonType.Teacher, c.TId ?? 0);
            return new ShortRegInfo
            {
                RId = reg?.RId ?? 0,
                SId = reg?.SId,
                CId = c.CId,
                CrName = c.CrName,
                TeacherName = Person(new Who(PersonType.Teacher, c.TId ?? 0)).Name,
                TId = c.TId,
                CFasl = c.CFasl,
                CTotalTime = c.CTotalTime,
                CSDate = c.CSDate,
                CEDate = c.CEDate,
                RDate = reg?.RDate,
                RSdate = reg?.RSdate,
                RCount = reg?.RCount,
                Rlock = reg?.Rlock,
                StRlock = reg == null ? null : paid ? "ثبت نام قطعی" : "ثبت نام اولیه (پرداخت نشده)",
                RDisc = reg?.RDisc,
                CShKol = c.CShKol,
                RShDar = reg?.RShDar,
                DepartmentName = _db.Departments.FirstOrDefault(d => d.DId == c.DId)?.DName,
                GroupName = c.GroupName,
                RBookPrice = c.RBookPrice,
                Pic = Pic(c.Pic),
                cLink = links ? c.cLink : null,
                MajaziLink = links ? c.MajaziLink : null
            };
        }

        // A course's class times, or a registration's (the times of its course).
        List<tbTimeManger> Times(int cId, int? rid) => _db.Times.Where(t => t.cId == cId).Select(t => t with { rId = rid, Day = _db.Days.FirstOrDefault(d => d.DyId == t.dyId) }).ToList();

        IEnumerable<StudentShortInformation> CourseStudents(int cid, string key) =>
            from r in _db.Regs
            where r.CId == cid
            join s in _db.Students on r.SId equals s.sId
            where Has(s.sName + " " + s.sFamily, key)
            select Short(s, r.RId);

        IEnumerable<TbtAtt> TeacherAtts(int tid, string key) => _db.TeacherAtts.Where(a => a.TId == tid && Has(a.TAttdate, key)).OrderByDescending(a => a.TAttStart);

        static List<Hesab> Ledger(Dictionary<int, List<Hesab>> book, int id) => book.TryGetValue(id, out var rows) ? rows : new List<Hesab>();

        TbTeacherArtCat Group(int? id) => _db.ArtCats.FirstOrDefault(g => g.TArtCatId == id);

        bool MyCourse(int? cId) => _user?.Type == PersonType.Teacher && CourseOf(cId)?.TId == _user.Value.Id;

        // Articles as answered (group, course and picture filled in), newest first, by title or group key.
        IEnumerable<TeacherArt> Arts(Func<TeacherArt, bool> filter, string key) => _db.Arts.Where(a => Has(a.TArtTitle, key) || Has(Group(a.TArtCatId)?.TArtCatName, key)).Select(a =>
        {
            var group = Group(a.TArtCatId);
            return a with { ArtCatName = group?.TArtCatName, CId = group?.CId ?? 0, CrName = CourseOf(group?.CId)?.CrName, TArtPic = Pic(a.TArtPic) };
        }).Where(filter).OrderByDescending(a => a.TArtId);

        IResult ArtText(int id) => _db.Arts.FirstOrDefault(a => a.TArtId == id) is TeacherArt art ? Results.Text(art.TArtText, Html) : Results.NotFound();

        IEnumerable<TeacherArtCat> ArtGroups(int tId, string key) =>
            from g in _db.ArtCats
            let course = CourseOf(g.CId)
            where course?.TId == tId && Has(g.TArtCatName, key)
            select new TeacherArtCat { TArtCatId = g.TArtCatId, TArtCatName = g.TArtCatName, CId = g.CId, CourseName = course.CrName, ArtCount = _db.Arts.Count(a => a.TArtCatId == g.TArtCatId) };

        IEnumerable<TbFiles> FilesOf(int id, PersonType type, string key) => _db.Files.Where(f => (type == PersonType.Student ? f.SId : f.TId) == id && Has(f.FileName, key)).OrderByDescending(f => f.FileId);

        static Who Maker(TbMessages m) => m.SIdMaker != null ? new Who(PersonType.Student, m.SIdMaker.Value) : new Who(PersonType.Teacher, m.TIdMaker ?? 0);

        static Who Receiver(TbMessages m) => m.SIdReceiver != null ? new Who(PersonType.Student, m.SIdReceiver.Value) : new Who(PersonType.Teacher, m.TIdReceiver ?? 0);

        // Messages the person still sees (not deleted on their side).
        IEnumerable<TbMessages> Visible(Who me) => _db.Messages.Where(m => Maker(m) == me && m.DelMaker != 1 || Receiver(m) == me && m.DelReceiver != 1);

        List<TbMessages> Between(Who me, Who other) => Visible(me).Where(m => Maker(m) == me && Receiver(m) == other || Maker(m) == other && Receiver(m) == me).OrderBy(m => m.MsgId).ToList();

        // One row per counterpart of the asked type, latest conversation first; the key matches the name.
        IEnumerable<Conversation> Conversations(Who me, PersonType type, string key) =>
            from m in Visible(me)
            let other = Maker(m) == me ? Receiver(m) : Maker(m)
            where other.Type == type
            group m by other into g
            orderby g.Max(m => m.MsgId) descending
            let person = Person(g.Key)
            where Has(person.Name, key)
            select new Conversation { PId = g.Key.Id, PersonType = type, PName = person.Name, PImage = person.Pic, UnseenMessage = g.Count(m => Receiver(m) == me && m.IsSeen != 1) };

        // A person's full name and picture address; the name is null when there is no such person.
        (string Name, string Pic) Person(Who who)
        {
            if (who.Type == PersonType.Student)
            {
                var s = _db.Students.FirstOrDefault(x => x.sId == who.Id);
                return (s == null ? null : s.sName + " " + s.sFamily, Pic(s?.Pic));
            }
            var t = _db.Teachers.FirstOrDefault(x => x.tId == who.Id);
            return (t == null ? null : t.tName + " " + t.tFamily, Pic(t?.Pic));
        }
    }
}
