/*
 * Exercises users, role and user rights, login and menu, letter templates and generated letters
 * with PDF download, email delivery, and file upload and download through the shared Api fixture.
 * The email test starts a local SMTP setup with a script and reads the delivered messages from its
 * mail folder, which it finds by walking up to the solution directory. Uploads use a hand-built
 * multipart form instead of the fixture's form post, and downloads are compared byte for byte.
 */
using System.Diagnostics;
using System.Text;
using Xunit;

namespace GalsaTo.Tests
{
    public class UsersLettersFilesTests : IClassFixture<Api>
    {
        private const string Masters = "/api/Masters/CommonMasters";
        private readonly Api api;
        public UsersLettersFilesTests(Api api) => this.api = api;

        /// <summary>
        /// Walks up from the test binaries to the first directory holding GalsaTo.sln, so tests
        /// must run inside the solution tree; past the filesystem root Parent is null and the loop
        /// throws.
        /// </summary>
        private static string Root()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "GalsaTo.sln"))) dir = dir.Parent;
            return dir.FullName;
        }

        /// <summary>
        /// Text fields go first, then one file part whose form name and file name are both name;
        /// the raw response body is returned unparsed and the status code is not checked.
        /// </summary>
        private async Task<string> Upload(string url, string name, byte[] bytes, Dictionary<string, string> fields = null)
        {
            var form = new MultipartFormDataContent();
            // A null fields argument is treated as no fields.
            foreach (var field in fields ?? new()) form.Add(new StringContent(field.Value), field.Key);
            form.Add(new ByteArrayContent(bytes), name, name);
            return await (await api.CreateClient().PostAsync(url, form)).Content.ReadAsStringAsync();
        }

        [Fact]
        public async Task SavedUserLogsInSeesTheMenuItsRightsAllowAndStandsInTheOrgChart()
        {
            string name = Api.Unique("user");
            string user = "[{\"firstname\":\"" + name + "\",\"lastname\":\"Rao\",\"emailid\":\"" + name + "@galsato.test\",\"username\":\"" + name
                + "\",\"usrpwd\":\"pw1\",\"departmentid\":\"2\",\"designationid\":\"2\",\"isactive\":\"1\",\"coid\":\"1\",\"boid\":\"1\",\"userid\":\"\",\"roleid\":\"2\"}]";
            var form = new Dictionary<string, string> { ["statementtype"] = "Insert", ["userid"] = "1", ["userdata"] = user,
                ["usrbranches"] = "[{\"id\":0,\"userid\":0,\"boid\":1,\"coid\":1,\"isactive\":1,\"reportingto\":1,\"roleid\":2}]" };
            // A new user gets a positive id, and the same form saved again returns id 0.
            int id = (int)(await api.Post(Masters + "/Saveuser", form))[0]["id"];
            Assert.True(id > 0);
            Assert.Equal(0, (int)(await api.Post(Masters + "/Saveuser", form))[0]["id"]);
            var list = await api.Get($"{Masters}/GetusersList?coid=1&boid=1&search={name}&PageNumber=1&PageSize=10");
            // The search by the new name must match one user, and the list shows department 2 by
            // its name.
            Assert.Equal("Human Resources", (string)Assert.Single(list["Table"])["department"]);

            string rights = "[{\"userid\":" + id + ",\"moduleid\":1,\"functionalityid\":2,\"canview\":true,\"cancreate\":true,\"createdby\":1,\"coid\":1,\"boid\":1}]";
            await api.Post($"{Masters}/saveuserrights?coid=1&boid=1&userid={id}&moduleid=1", new() { ["userrights"] = rights });
            var read = await api.Get($"{Masters}/getuserrights?coid=1&boid=1&moduleid=1&userid={id}");
            // Flags sent as JSON true are read back as 1.
            Assert.Equal(1, (int)read["Table"].Single(r => (int)r["functionalityid"] == 2)["cancreate"]);

            var login = await api.Get($"/api/Logins/LoginValidation/Login?UserName={name}&Password=pw1");
            // The password given in userdata, pw1, logs the new user in and returns its id.
            Assert.Equal(id, (int)login["Table"][0]["userid"]);
            var menu = await api.Get($"/api/Logins/LoginValidation/getmenulist?userid={id}");
            // With a single right granted, the menu holds one group with one entry.
            Assert.Equal("Supplier Master", (string)Assert.Single(Assert.Single(menu)["items"])["label"]);

            var chart = await api.Get($"{Masters}/getroleparentchildlist?coid=1&boid=1&userid=1");
            // The branch row names user 1 in reportingto, so the new user appears among user 1's
            // children.
            Assert.Contains(chart[0]["children"], c => (int)c["childrenid"] == id);
        }

        [Fact]
        public async Task RoleRightsAreSavedReadBackAndARoleIsRequired()
        {
            string rights = "[{\"roleid\":2,\"moduleid\":1,\"functionalityid\":3,\"canview\":true,\"canprint\":true}]";
            await api.Post($"{Masters}/saverolerights?coid=1&boid=1&roleid=2&userid=1&moduleid=1", new() { ["rolerights"] = rights });
            var read = await api.Get($"{Masters}/getrolerights?coid=1&boid=1&moduleid=1&roleid=2");
            // canprint sent as true comes back as 1 for functionality 3.
            Assert.Equal(1, (int)read["Table"].Single(r => (int)r["functionalityid"] == 3)["canprint"]);
            var refused = await api.Post($"{Masters}/saverolerights?coid=1&boid=1&roleid=0&userid=1&moduleid=1", new() { ["rolerights"] = rights });
            // Role id 0 is refused with id 0.
            Assert.Equal(0, (int)refused[0]["id"]);
        }

        [Fact]
        public async Task LetterFromTheBankIsGeneratedAndComesBackAsAPdfWithItsText()
        {
            string subject = Api.Unique("Subject");
            int subjectid = (int)(await api.Post($"{Masters}/Savesubject?statementtype=Insert&coid=1&boid=1&userid=1&deptid=2&subject={subject}"))[0]["id"];
            // Saving the same subject a second time returns id 0.
            Assert.Equal(0, (int)(await api.Post($"{Masters}/Savesubject?statementtype=Insert&coid=1&boid=1&userid=1&deptid=2&subject={subject}"))[0]["id"]);
            int titleid = (int)(await api.Post($"{Masters}/Savetitle?statementtype=Insert&coid=1&boid=1&userid=1&subjectid={subjectid}&title=Offer"))[0]["id"];
            var letter = new Dictionary<string, string> { ["statementtype"] = "Insert", ["coid"] = "1", ["boid"] = "1", ["userid"] = "1",
                ["documenttype"] = "1", ["deptid"] = "2", ["subjectid"] = subjectid.ToString(), ["titleid"] = titleid.ToString(),
                ["lettertype"] = "1", ["documenttext"] = "<p>Dear {empname}, welcome.</p>" };
            int letterid = (int)(await api.Post(Masters + "/SaveLetter", letter))[0]["id"];
            // The same letter saved twice: the second insert returns id 0.
            Assert.Equal(0, (int)(await api.Post(Masters + "/SaveLetter", letter))[0]["id"]);
            var template = await api.Get($"{Masters}/getletterdocumentdata?doccatgid=1&deptid=2&subid={subjectid}&titleid={titleid}&lettertype=1");
            Assert.Equal(letterid, (int)template["Table"][0]["id"]);

            // The body is built in the test, with the subject text in place of the name, so the
            // PDF check can search for it.
            string text = "<p>Dear " + subject + ", welcome.</p>";
            string hdr = "[{\"documenttype\":\"1\",\"deptid\":\"2\",\"subjectid\":\"" + subjectid + "\",\"titleid\":\"" + titleid + "\",\"empids\":\"1\",\"lettertype\":\"1\",\"coid\":\"1\",\"boid\":\"1\"}]";
            var saved = await api.Post(Masters + "/SavegeneratedLetter", new() { ["statementtype"] = "Insert", ["userid"] = "1", ["hdrarray"] = hdr,
                ["dtlarray"] = "[{\"empid\":\"1\",\"documenttext\":\"" + text + "\"}]" });
            int docid = (int)saved[0]["id"];
            var list = await api.Get($"{Masters}/getgeneratedLetterlist?PageNumber=1&PageSize=10&coid=1&boid=1&userid=1&search={subject}");
            Assert.Equal(docid, (int)Assert.Single(list["Table"])["id"]);
            // The duplicate check for this subject, title and employee finds the letter just
            // generated, under the letterid column.
            var dup = await api.Get($"{Masters}/checkduplicateletterexistdata?doccatgid=1&deptid=2&subid={subjectid}&titleid={titleid}&lettertype=1&empids=1");
            Assert.Equal(docid, (int)Assert.Single(dup["Table"])["letterid"]);

            var pdf = await api.CreateClient().GetByteArrayAsync($"{Masters}/downloadhtmlintopdf?docid={docid}");
            // A PDF file starts with the bytes %PDF.
            Assert.Equal("%PDF", Encoding.ASCII.GetString(pdf, 0, 4));
            // GetPageContent returns the raw content stream of page 1, so this relies on the text
            // being written there as plain ASCII.
            Assert.Contains("Dear " + subject, Encoding.ASCII.GetString(new iTextSharp.text.pdf.PdfReader(pdf).GetPageContent(1)));
        }

        [Fact]
        public async Task EmailReachesTheSmtpStandInWithSubjectRecipientAndHtmlBody()
        {
            string smtp = Path.Combine(Root(), "stubs", "smtp");
            // Runs the start script and waits for it to exit before sending, so the receiving side
            // is ready.
            Process.Start(Path.Combine(smtp, "start.sh")).WaitForExit();
            string subject = Api.Unique("Letter ");
            await api.Post(Masters + "/sendEmail", new() { ["text"] = "<p>Hello <b>Ravi</b></p>", ["emailid"] = "ravi@galsato.test",
                ["subject"] = subject, ["coid"] = "1", ["boid"] = "1" });
            // Every file in the mail folder is parsed as a MIME message, and exactly one must
            // carry this run's subject, so earlier messages in the folder do not interfere.
            var message = Directory.GetFiles(Path.Combine(smtp, "mail")).Select(f => MimeKit.MimeMessage.Load(f)).Single(m => m.Subject == subject);
            Assert.Equal("ravi@galsato.test", message.To.Mailboxes.Single().Address);
            Assert.Equal("<p>Hello <b>Ravi</b></p>", message.HtmlBody.Trim());
        }

        [Fact]
        public async Task UploadedFilesComeBackByteForByte()
        {
            string refid = Api.Unique("R");
            // 16 random bytes plus a null, 255, LF and CR, so any text decoding or line-ending
            // conversion would make the download differ.
            var bytes = Guid.NewGuid().ToByteArray().Concat(new byte[] { 0, 255, 10, 13 }).ToArray();
            string answer = await Upload($"/api/Common/UploadFile?statementtype=Insert&module=HR&form=Letters&refid={refid}&osservertype=Linux&tablename=generatedletter&refparentid=1",
                "scan.pdf", bytes, new() { ["imagesArray"] = "[{\"srno\":\"1\",\"imageinfo\":\"scan.pdf\",\"remarks\":\"signed\"}]" });
            // The body is a JSON string, hence the leading quote.
            Assert.StartsWith("\"Upload Success.", answer);
            var client = api.CreateClient();
            Assert.Equal(bytes, await client.GetByteArrayAsync($"/api/Common/DownloadFile?fileName=scan.pdf&osservertype=Linux&module=HR&form=Letters&RefNo={refid}"));
            // The same stored file must come back identically from both download endpoints.
            Assert.Equal(bytes, await client.GetByteArrayAsync($"/api/Common/Getfiles?fileName=scan.pdf&osservertype=Linux&module=HR&form=Letters&RefNo={refid}"));

            // An upload with no extra fields, read back under the Appraisal form with the same
            // refid.
            await Upload($"/api/Common/UploadAppraisalFile?module=HR&form=Appraisal&refid={refid}&userid=1&osservertype=Linux&tablename=appraisal&type=A", "review.bin", bytes);
            Assert.Equal(bytes, await client.GetByteArrayAsync($"/api/Common/DownloadFile?fileName=review.bin&osservertype=Linux&module=HR&form=Appraisal&RefNo={refid}"));
        }

        [Fact]
        public async Task ValuesListsTheTenReportFormats()
        {
            var formats = await api.Get("/api/Values");
            // Exactly ten entries, the first of which is the PDF format.
            Assert.Equal(10, formats.Count());
            Assert.Equal("Acrobat(PDF) file", (string)formats[0]["localizedName"]);
            Assert.Equal("value", await api.CreateClient().GetStringAsync("/api/Values/5"));
        }
    }
}
