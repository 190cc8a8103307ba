/*
 * Drives the MAIN scene the way a user would, by sending "click", "type" and "key" commands to the
 * host, then reads the scene tree by path to check the login page, the personal centre and the
 * on-screen keyboard. Every test begins in Start, directly or through VerifiedFor, which calls
 * TestKit.Fresh before loading the scene. Server replies arrive asynchronously, so assertions on
 * them are wrapped in TestKit.RunUntil. SMS codes come from the server's console output: the
 * static constructor copies Console output into ServerLog, and Code() waits there for a new code
 * line after triggering a request. Test users get random phones from NewPhone and are registered
 * by an SMS login made directly through the data sources.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Network;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // MAIN log in, account and on-screen keyboard (jobs M30-M43, M54), driven through the host's commands.
    public class AccountTests
    {
        /// <summary>
        /// Paths run from a scene root. Constants that end in "/" are prefixes for child names.
        /// UserButton has no trailing slash, so callers append "/UserName".
        /// </summary>
        const string Pages = "MainScene/Canvas/MainPage/", UserButton = Pages + "HomePage/Top/User", Login = Pages + "LoginPanel/",
            Holder = Login + "panelsHolder/", Personal = Pages + "PersonalPage/", Data = Personal + "AccountPage/AccountDataPage/",
            Security = Personal + "AccountPage/AccountSecurityPage/", Verify = Security + "AccountVerifyPhonePage/";

        // What the server prints (the SMS codes it sends), kept for reading back.
        static readonly StringWriter ServerLog = new StringWriter();

        /// <summary>
        /// A static constructor runs once, before the class is first used, so the redirect is in
        /// place before any test starts the server and every SMS line it prints reaches ServerLog.
        /// </summary>
        static AccountTests()
        {
            // The Tee writes to the raw stdout, not to the old Console.Out: writing to the terminal locks the new Console.Out,
            // so a thread holding the old one (the server's logger) and one holding the new one would wait for each other.
            Console.SetOut(new Tee(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true }, ServerLog));
        }

        /// <summary>
        /// Sends each write to two writers at once, here the terminal and ServerLog.
        /// </summary>
        class Tee : TextWriter
        {
            /// <summary>
            /// _b is the ServerLog instance, so locking it here and in Code() keeps a reader from
            /// seeing a write that is only half appended.
            /// </summary>
            readonly TextWriter _a, _b;
            public Tee(TextWriter a, TextWriter b) { _a = a; _b = b; }
            /// <summary>
            /// Reports the terminal writer's encoding.
            /// </summary>
            public override System.Text.Encoding Encoding => _a.Encoding;
            /// <summary>
            /// Both overrides write to both targets inside the same lock, so output from concurrent
            /// threads does not interleave between the two copies.
            /// </summary>
            public override void Write(char value) { lock (_b) { _a.Write(value); _b.Write(value); } }
            public override void Write(string value) { lock (_b) { _a.Write(value); _b.Write(value); } }
        }

        // ---- the jobs ----

        [Fact]
        public void M31_LogInWithPhoneAndPasswordShowsTheNicknameOnTheHomePage()
        {
            // The home page shows the guest name before anyone logs in.
            Start();
            Assert.Equal("未登录", Text(UserButton + "/UserName"));
            LogIn("13800000001", "Test1234");
            // 小明 is the nickname the server holds for this phone. Because the wait's result is
            // asserted, a timeout fails the test.
            Assert.True(TestKit.RunUntil(() => Text(UserButton + "/UserName") == "小明"));
            Assert.False(Shows(Login));
        }

        [Fact]
        public void M30_SmsLogInRegistersANewPhone()
        {
            Start();
            var phone = NewPhone();
            SmsLogIn(phone);
            // A phone the server has not seen is registered by this login, and its nickname is 用户
            // plus the last four digits. For example, 17012345678 becomes 用户5678.
            Assert.True(TestKit.RunUntil(() => Text(UserButton + "/UserName") == "用户" + phone[^4..]));
        }

        [Fact]
        public void M32_WithoutASimNumberTheLoginPageOpensOnSmsAndOneKeyLoginFails()
        {
            Start();
            // Without a SIM number, the login page opens on the SMS tab.
            OpenLogin();
            Assert.Equal("短信登录/注册", Text(Login + "pageTitle"));
            Assert.True(Shows(Login + "SmsLogin") && !Shows(Login + "oneKeyLoginPanel"));
            // The one-key panel can still be opened by hand.
            Do("click " + Holder + "usdkBtn");
            Assert.True(Shows(Login + "oneKeyLoginPanel"));
            Assert.Equal("本机号码一键登录", Text(Holder + "LoginBtn/Text"));
            Do("click " + Holder + "LoginTncArea/TickButton");
            Do("click " + Holder + "LoginBtn");
            // With no SIM number the one-key attempt ends in this toast. The masked-number label
            // stays empty, and no token is stored.
            Assert.True(TestKit.RunUntil(() => Toast() == "未检测到SIM卡"));
            Assert.Equal("", Text(Login + "oneKeyPhoneNumberText"));
            Assert.False(TokenManager.IsLogin());
        }

        [Fact]
        public void M32_WithASimNumberOneKeyLoginSignsInItsUser()
        {
            // The argument goes to TestKit.Phone as the device's SIM number, so the login page
            // opens on one-key login.
            Start("{simNumber: '13800000001'}");
            OpenLogin();
            Assert.True(Shows(Login + "oneKeyLoginPanel") && !Shows(Login + "SmsLogin"));
            // The number is masked to its first three and last four digits, so 13800000001 shows
            // as 138****0001.
            Assert.Equal("138****0001", Text(Login + "oneKeyPhoneNumberText"));
            Assert.Equal("本机号码一键登录", Text(Holder + "LoginBtn/Text"));
            Do("click " + Holder + "LoginTncArea/TickButton");
            Do("click " + Holder + "LoginBtn");
            Assert.True(TestKit.RunUntil(() => Text(UserButton + "/UserName") == "小明"));
        }

        [Fact]
        public void M33_AgreementTextsOpenFromTheLoginPage()
        {
            Start();
            OpenLogin();
            Do("click " + Holder + "LoginTncArea/UserAgreementButton");
            Assert.True(TestKit.RunUntil(() => Text(Pages + "PrivacyPolicyPopup/contentText").StartsWith("用户协议")));
            Assert.Equal("用户协议", Text(Pages + "PrivacyPolicyPopup/title"));
            // Escape closes the agreement popup and returns to the login page, where the second
            // agreement is opened the same way.
            Do("key Escape");
            Assert.True(TestKit.RunUntil(() => Shows(Login)));
            Do("click " + Holder + "LoginTncArea/PrivacyButton");
            Assert.True(TestKit.RunUntil(() => Text(Pages + "PrivacyPolicyPopup/contentText").StartsWith("隐私政策")));
            Do("key Escape");
            Assert.True(TestKit.RunUntil(() => Shows(Login)));
            Do("click " + Holder + "Top/RightBtn"); // the password field's eye shows and hides the password
            var password = Find(Holder + "PwdLogin/PwdInputField").GetComponent<InputField>();
            // One frame runs after the switch to the password tab, before its eye button is
            // clicked.
            EngineHost.Frame();
            Do("click " + Holder + "PwdLogin/ShowPassword");
            // Standard means the password is visible and Password means it is hidden, so each
            // click flips between the two.
            Assert.Equal(InputField.ContentType.Standard, password.contentType);
            Do("click " + Holder + "PwdLogin/ShowPassword");
            Assert.Equal(InputField.ContentType.Password, password.contentType);
        }

        [Fact]
        public void M34_ForgotPasswordSetsANewOneBySms()
        {
            Start();
            var phone = Register();
            OpenLogin();
            Do("click " + Login + "forgetPasswordButton");
            const string panel = Pages + "ChangePassPanel/";
            Do("type " + panel + "Bg/Step1/AccountInput/InputField " + phone);
            // Code wraps the click so that the code returned is the one sent for this request, not
            // an earlier code for the same phone.
            var code = Code(phone, () => Do("click " + panel + "_requireBtn"));
            Do("type " + panel + "Bg/Step1/CodeInput/InputField " + code);
            Do("click " + panel + "nextButton");
            Assert.True(TestKit.RunUntil(() => Shows(panel + "Bg/Step2") && !Shows(panel + "Bg/Step1")));
            Do("type " + panel + "Bg/Step2/Pass1Input/InputField New12345");
            Do("type " + panel + "Bg/Step2/Pass2Input/InputField New12345");
            Do("click " + panel + "nextButton");
            // After the change, the panel shows the toast and returns to the login page.
            Assert.True(TestKit.RunUntil(() => Toast() == "登录密码已修改" && Shows(Login)));
            // The login page is already open, so only the password tab is filled in.
            PasswordLogIn(phone, "New12345");
            Assert.True(TestKit.RunUntil(() => Text(UserButton + "/UserName") == "用户" + phone[^4..]));
        }

        [Fact]
        public void M36_LogOutBringsBackTheGuestState()
        {
            Start();
            LogIn("13900000002", "Abcd5678");
            Assert.True(TestKit.RunUntil(() => Text(UserButton + "/UserName") == "小红"));
            Do("click " + UserButton);
            // The logout button sits in the personal centre, which opens from the user button once
            // someone is logged in.
            Assert.True(TestKit.RunUntil(() => Shows(Personal + "LeftPanel/LogoutBtn")));
            Do("click " + Personal + "LeftPanel/LogoutBtn");
            Assert.True(TestKit.RunUntil(() => Text(UserButton + "/UserName") == "未登录"));
            Assert.False(TokenManager.IsLogin());
            // Reopening the login page from the user button shows that the app is back in the
            // guest state.
            OpenLogin();
        }

        [Fact]
        public void M37_PersonalCentreOpensOnTheAccountTabs()
        {
            Start();
            LogIn("13800000001", "Test1234");
            Assert.True(TestKit.RunUntil(() => Text(UserButton + "/UserName") == "小明"));
            Do("click " + UserButton);
            // Waits for the gender line, which is filled only once the profile data has arrived.
            Assert.True(TestKit.RunUntil(() => Text(Data + "genderText") == "性别：男"));
            Assert.Equal("小明", Text(Personal + "LeftPanel/Line/UserName"));
            Assert.Equal("小明", Text(Data + "NameInput/InputField"));
            Do("click " + Personal + "AccountPage/TitleArea/SecurityTab");
            Assert.True(TestKit.RunUntil(() => Shows(Security + "AccountSecurityIndexPage")));
            // The security tab shows the account phone masked in the same way as the login page.
            Assert.Equal("138****0001", Text(Security + "AccountSecurityIndexPage/PhoneNumberTab/Number"));
            Assert.False(Shows(Data));
            Do("click " + Personal + "AccountPage/TitleArea/DataTab");
            Assert.True(TestKit.RunUntil(() => Shows(Data) && !Shows(Security)));
        }

        [Fact]
        public void M38_M39_EditedNicknameGenderAndAvatarAreSaved()
        {
            Start();
            var phone = Register();
            SmsLogIn(phone);
            Do("click " + UserButton);
            Assert.True(TestKit.RunUntil(() => Shows(Data + "editInfoButton")));
            Assert.False(Shows(Data + "editPanels/saveButton") || Shows(Data + "editPanels/female")); // only while editing
            Do("click " + Data + "editInfoButton");
            Do("click " + Data + "NameInput"); // M54: the keyboard edits the nickname
            // Clicking the field opens the keyboard. Delete removes the last character, so 用户5678
            // becomes 用户567, which is phone[^4..^1].
            Do("click MainScene/Canvas/Keyboard/BoxDelete/BtnDelete");
            Assert.Equal("用户" + phone[^4..^1], Text(Data + "NameInput/InputField"));
            Do("type " + Data + "NameInput/InputField 星际旅人");
            Do("click " + Data + "editPanels/female");
            Do("click " + Data + "changeAvatarButton");
            const string avatars = Pages + "ChangeAvatarPanel/Bg/UserAvatars/";
            Assert.True(TestKit.RunUntil(() => Shows(avatars + "Avatar6")));
            // Avatars are numbered from 1, and the current one cannot be picked again.
            Assert.False(Find(avatars + "Avatar1").GetComponent<Button>().interactable); // the current one
            Do("click " + avatars + "Avatar3");
            Do("click " + Pages + "ChangeAvatarPanel/Bg/SaveButton");
            Assert.True(TestKit.RunUntil(() => Shows(Data + "editPanels/saveButton")));
            Do("click " + Data + "editPanels/saveButton");
            Assert.True(TestKit.RunUntil(() => Toast() == "账号资料已更改"));
            Assert.Equal("星际旅人", Text(Personal + "LeftPanel/Line/UserName"));
            Assert.Equal("性别：女", Text(Data + "genderText"));
            // Avatar3 is saved as avatar/a3.png.
            Assert.Equal("avatar/a3.png", TokenManager.GetUserInfo().head_portrait_url);
            Do("key Escape");
            Assert.True(TestKit.RunUntil(() => Text(UserButton + "/UserName") == "星际旅人"));
            // The nickname is read from a separately started host, which shows that it was saved,
            // not just held in memory.
            Assert.Equal("星际旅人", UserNameAfterRestart());
        }

        [Fact]
        public void M40_M41_VerifiedByCodeThePasswordChangesAndTheUserLogsInAgain()
        {
            Start();
            var phone = Register();
            SmsLogIn(phone);
            OpenSecurity();
            Do("click " + Security + "AccountSecurityIndexPage/PasswordTab");
            Assert.True(TestKit.RunUntil(() => Shows(Verify + "NextBtn")));
            // The verify page masks the logged-in user's phone: 17012345678 shows as 170****5678.
            Assert.Equal(phone[..3] + "****" + phone[^4..], Text(Verify + "Phone"));
            Assert.Equal("获取验证码", Text(Verify + "CustomInputField/Group/RequireBtn/Text"));
            var code = Code(phone, () => Do("click " + Verify + "CustomInputField/Group/RequireBtn"));
            // Picks a code that cannot match the real one. If the server sent 000000 it types
            // 111111, otherwise 000000, so the toast must say the code is wrong.
            Do("type " + Verify + "CustomInputField/Group/InputField " + (code == "000000" ? "111111" : "000000"));
            Do("click " + Verify + "NextBtn");
            Assert.True(TestKit.RunUntil(() => Toast() == "验证码错误"));
            Do("type " + Verify + "CustomInputField/Group/InputField " + code);
            Do("click " + Verify + "NextBtn");
            const string modify = Security + "ModifyPasswordPage/";
            Assert.True(TestKit.RunUntil(() => Shows(modify + "NextBtn")));
            Do("type " + modify + "Password1InputField/Group/InputField Secret789");
            Do("type " + modify + "Password2InputField/Group/InputField Secret789");
            Do("click " + modify + "NextBtn");
            // A successful password change logs the user out, so the home page shows the guest
            // name again.
            Assert.True(TestKit.RunUntil(() => Text(UserButton + "/UserName") == "未登录"));
            LogIn(phone, "Secret789");
            Assert.True(TestKit.RunUntil(() => Text(UserButton + "/UserName") == "用户" + phone[^4..]));
        }

        [Fact]
        public void M42_ThePhoneChangesToAVerifiedNewNumber()
        {
            // VerifiedFor leaves the user past the SMS check on the page that the phone tab leads
            // to.
            var phone = VerifiedFor("PhoneNumberTab");
            const string modify = Security + "ModifyPhonePage/";
            Assert.True(TestKit.RunUntil(() => Shows(modify + "NextBtn")));
            var newPhone = NewPhone();
            Do("type " + modify + "PhoneInputField/Group/InputField " + newPhone);
            // The code is requested for and read for the new phone, not the logged-in one.
            Do("type " + modify + "CodeInputField/Group/InputField " + Code(newPhone, () => Do("click " + modify + "RequireBtn")));
            Do("click " + modify + "NextBtn");
            Assert.True(TestKit.RunUntil(() => Text(UserButton + "/UserName") == "未登录"));
            OpenLogin();
            // The login page is already open, so SmsLogIn does not open it again.
            SmsLogIn(newPhone);
            // The account data now carries the new phone.
            Assert.Equal(newPhone, TokenManager.GetUserInfo().phone);
        }

        [Fact]
        public void M43_DeletedAccountCanNoLongerLogIn()
        {
            var phone = VerifiedFor("DeleteAccountBtn");
            const string dialog = "MainScene/Canvas/deleteAccountDialog(Clone)/";
            Assert.True(TestKit.RunUntil(() => Shows(dialog + "NextBtn")));
            // The dialog's message has text in front of this question, so only its ending is
            // checked.
            Assert.EndsWith("确定注销账号吗？", Text(dialog + "Message"));
            Do("click " + dialog + "NextBtn");
            Assert.True(TestKit.RunUntil(() => Text(UserButton + "/UserName") == "未登录"));
            // Find returns null only when no object has this path, so the dialog clone was removed
            // and not just hidden.
            Assert.Null(Find(dialog));
            int? state = null;
            // Asks for a password-recovery code for the deleted phone through the data source. The
            // callback's first argument is the server's status.
            UiRun(Account.AccountDataSource.RequestSms(phone, "find_password", (s, e) => state = s));
            Assert.True(TestKit.RunUntil(() => state != null));
            Assert.NotEqual(1000, state); // the server knows the phone no more
        }

        [Fact]
        public void M54_OnScreenKeyboardTypesIntoTheClickedField()
        {
            Start();
            OpenLogin();
            Do("click " + Login + "forgetPasswordButton");
            const string field = Pages + "ChangePassPanel/Bg/Step1/AccountInput", keys = "MainScene/Canvas/Keyboard/";
            Assert.True(TestKit.RunUntil(() => Shows(field)));
            Do("click " + field);
            Assert.True(Shows(keys));
            // Traced: 1 and 3 type "13". Up then A gives "A". The second Up switches back, so B
            // gives "b". Then 9 is typed and Delete removes it, leaving "13Ab".
            foreach (var key in new[] { "Box1/Btn1", "Box3/Btn3", "BoxUp/BtnUp", "BoxA/BtnA", "BoxUp/BtnUp", "BoxB/BtnB", "Box9/Btn9", "BoxDelete/BtnDelete" })
                Do("click " + keys + key);
            Assert.Equal("13Ab", Text(field + "/InputField"));
            // Clicking another field sends the keyboard's keys to that field, and the first field
            // keeps its text.
            Do("click " + Pages + "ChangePassPanel/Bg/Step1/CodeInput");
            Do("click " + keys + "Box7/Btn7");
            Assert.Equal("7", Text(Pages + "ChangePassPanel/Bg/Step1/CodeInput/InputField"));
            Assert.Equal("13Ab", Text(field + "/InputField"));
        }

        // ---- what the login page checks, and the server's answers it shows ----

        [Fact]
        public void LoginShowsTheServersMessageAndThePagesOwnHints()
        {
            Start();
            OpenLogin();
            Do("click " + Holder + "Top/RightBtn");
            Do("type " + Holder + "PwdLogin/AccountInputField 13800000001");
            Do("type " + Holder + "PwdLogin/PwdInputField wrong-pass");
            Do("click " + Holder + "LoginBtn");
            // The toast is read at once, without waiting, because the page makes this check itself
            // before sending anything.
            Assert.Equal("请勾选同意《用户协议》和《隐私政策》", Toast()); // the agreement is not ticked
            Do("click " + Holder + "LoginTncArea/TickButton");
            Do("click " + Holder + "LoginBtn");
            // With the agreement ticked, the wrong password reaches the server, and its message is
            // shown.
            Assert.True(TestKit.RunUntil(() => Toast() == "用户名或密码错误"));
            // A 10-digit account fails the page's own phone-format check.
            Do("type " + Holder + "PwdLogin/AccountInputField 1380000000");
            Do("click " + Holder + "LoginBtn");
            Assert.Equal("手机号码格式错误", Toast());
            // With an empty account, the login button is disabled.
            Do("type " + Holder + "PwdLogin/AccountInputField ");
            Assert.False(Find(Holder + "LoginBtn").GetComponent<Button>().interactable);
            // LeftBtn switches to the SMS tab.
            Do("click " + Holder + "Top/LeftBtn");
            Do("type " + Login + "SmsLogin/PhoneInputField 13800000001");
            Do("type " + Login + "SmsLogin/CodeInputField 123456");
            Do("click " + Holder + "LoginBtn");
            Assert.True(TestKit.RunUntil(() => Toast() == "验证码错误")); // no code was sent
            Assert.False(TokenManager.IsLogin());
        }

        [Fact]
        public void NewPasswordMustMatchAndFollowTheRules()
        {
            var phone = VerifiedFor("PasswordTab");
            const string modify = Security + "ModifyPasswordPage/";
            Assert.True(TestKit.RunUntil(() => Shows(modify + "NextBtn")));
            // Each case is rejected by the page. The first because the two entries differ, the
            // second because it has no capital letter.
            foreach (var (first, second, hint) in new[]
                     {
                         ("Secret789", "Secret780", "两次密码输入不一致"),
                         ("secret789", "secret789", "设定密码需为8-16位，必须包含大小写字母、数字")
                     })
            {
                Do("type " + modify + "Password1InputField/Group/InputField " + first);
                Do("type " + modify + "Password2InputField/Group/InputField " + second);
                Do("click " + modify + "NextBtn");
                // Each hint is read at once because no server call is involved.
                Assert.Equal(hint, Toast());
            }
            // Half a second gives any request that was sent time to be answered before the login
            // state is checked.
            TestKit.Run(0.5f);
            Assert.True(TokenManager.IsLogin()); // nothing was sent
        }

        // ---- helpers ----

        // The MAIN scene as a new start shows it: not logged in, past the first-launch tips.
        static void Start(string phone = null)
        {
            // TestKit.Fresh runs before anything else so that nothing is left over from the
            // previous test.
            TestKit.Fresh();
            // A non-null argument becomes the device's SIM number for this run.
            if (phone != null) TestKit.Phone(phone);
            PlayerPrefs.SetInt("firstTimeLaunchPrefKey", 1);
            Host.MainScenes.Register();
            EngineHost.LoadFirstScene("MainScene");
            Assert.True(TestKit.RunUntil(() => Text(UserButton + "/UserName") == "未登录" && Find("MainScene/Canvas/Loading") == null)); // the phone answered the SIM check
        }

        // The name the home page shows when the program starts anew: the host in its own process, same data folder and server.
        static string UserNameAfterRestart()
        {
            // stdin is redirected to send commands to the host and stdout to read its answers.
            var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
            start.ArgumentList.Add("MainScene");
            using var host = Process.Start(start);
            var name = "";
            host.OutputDataReceived += (_, e) =>
            {
                // Matches host output lines made of the path, two spaces and the quoted text, and
                // keeps the text in group 1.
                var shown = Regex.Match(e.Data ?? "", Regex.Escape(UserButton + "/UserName") + "  \"(.*)\"");
                if (shown.Success) name = shown.Groups[1].Value;
            };
            host.BeginOutputReadLine();
            // Asks up to 40 times, 500 ms apart (about 20 seconds), until the name is neither
            // empty nor the guest name.
            for (var i = 0; i < 40 && name is "" or "未登录"; i++)
            {
                host.StandardInput.WriteLine($"show {UserButton}/UserName");
                Thread.Sleep(500);
            }
            // The host is told to quit and is waited for, so the process is closed before the name
            // is returned.
            host.StandardInput.WriteLine("quit");
            host.WaitForExit();
            return name;
        }

        /// <summary>
        /// Every UI step goes through Host.Program.Execute, so the tests use the same command
        /// syntax as the host's standalone process.
        /// </summary>
        static void Do(string command) => Host.Program.Execute(command);

        // A new user, logged in, past the security page's SMS check before the action of the tab (or button) clicked.
        static string VerifiedFor(string tab)
        {
            Start();
            var phone = Register();
            SmsLogIn(phone);
            OpenSecurity();
            Do("click " + Security + "AccountSecurityIndexPage/" + tab);
            Assert.True(TestKit.RunUntil(() => Shows(Verify + "NextBtn")));
            // The code comes from the verify page's own request button, so the page and the server
            // agree on it.
            Do("type " + Verify + "CustomInputField/Group/InputField " + Code(phone, () => Do("click " + Verify + "CustomInputField/Group/RequireBtn")));
            Do("click " + Verify + "NextBtn");
            return phone;
        }

        static void OpenSecurity()
        {
            Do("click " + UserButton);
            Assert.True(TestKit.RunUntil(() => Shows(Personal + "AccountPage/TitleArea/SecurityTab")));
            Do("click " + Personal + "AccountPage/TitleArea/SecurityTab");
            Assert.True(TestKit.RunUntil(() => Shows(Security + "AccountSecurityIndexPage/PasswordTab")));
        }

        // Logs in through the SMS tab of the login page.
        static void SmsLogIn(string phone)
        {
            // Callers may already have the login page open, as M42 does.
            if (!Shows(Login)) OpenLogin();
            // Clicking RightBtn and then LeftBtn ends on the SMS tab, whichever tab was showing
            // before.
            Do("click " + Holder + "Top/RightBtn");
            Do("click " + Holder + "Top/LeftBtn");
            Do("click " + Holder + "LoginTncArea/TickButton");
            Do("type " + Login + "SmsLogin/PhoneInputField " + phone);
            Do("type " + Login + "SmsLogin/CodeInputField " + Code(phone, () => Do("click " + Login + "SmsLogin/RequireBtn")));
            Do("click " + Holder + "LoginBtn");
            // The wait ends once the home page shows any name other than the guest one.
            Assert.True(TestKit.RunUntil(() => Text(UserButton + "/UserName") != "未登录"));
        }

        static void OpenLogin()
        {
            Do("click " + UserButton);
            // The agreement tick button is used as the sign that the login page is up.
            Assert.True(TestKit.RunUntil(() => Shows(Holder + "LoginTncArea/TickButton")));
        }

        static void PasswordLogIn(string phone, string password)
        {
            // RightBtn switches to the password tab. The agreement is ticked before filling in,
            // because the page refuses to log in without it.
            Do("click " + Holder + "Top/RightBtn");
            Do("click " + Holder + "LoginTncArea/TickButton");
            Do("type " + Holder + "PwdLogin/AccountInputField " + phone);
            Do("type " + Holder + "PwdLogin/PwdInputField " + password);
            Do("click " + Holder + "LoginBtn");
        }

        static void LogIn(string phone, string password)
        {
            OpenLogin();
            PasswordLogIn(phone, password);
        }

        /// <summary>
        /// Gives "170" followed by eight zero-padded digits: 42 becomes 17000000042.
        /// </summary>
        static string NewPhone() => "170" + System.Random.Shared.Next(0, 100000000).ToString("D8");

        // A new user (SMS log in of an unknown phone registers it), logged out again; its phone.
        static string Register()
        {
            var phone = NewPhone();
            var login = false;
            // The code is requested through the data source, not the UI, with the "login" purpose
            // that SmsLogin then uses.
            var code = Code(phone, () => UiRun(Account.AccountDataSource.RequestSms(phone, "login", (s, e) => { })));
            // An SMS login of an unknown phone creates the account. Only the success callback sets
            // the flag, so a failure shows up as a timeout.
            UiRun(network.DataSource.OauthDataSource.SmsLogin(phone, code, "", d => login = true, e => { }));
            Assert.True(TestKit.RunUntil(() => login));
            return phone;
        }

        /// <summary>
        /// Runs the coroutine through UiElementManager.StartTask.
        /// </summary>
        static void UiRun(System.Collections.IEnumerator task) => UI.Base.UiElementManager.StartTask(task);

        // The code the server sends to the phone when request() asks for one.
        static string Code(string phone, Action request)
        {
            // Scans the whole log, under the same lock the Tee writes with. For the line "SMS code
            // for 17000000042 (login): 123456", group 1 is 123456.
            MatchCollection Codes() { lock (ServerLog) return Regex.Matches(ServerLog.ToString(), $@"SMS code for {phone} \(\w+\): (\d+)"); }
            // Counts the matches before the request, so only a code that arrives after it ends the
            // wait.
            var before = Codes().Count;
            request();
            Assert.True(TestKit.RunUntil(() => Codes().Count > before));
            // The newest match is the code for this request.
            return Codes().Last().Groups[1].Value;
        }

        // The object at a path from its scene root, without making anything up.
        static GameObject Find(string path)
        {
            // The trailing "/" of the prefix constants is trimmed. The first segment names the
            // scene root.
            var names = path.TrimEnd('/').Split('/');
            var t = EngineHost.Roots.FirstOrDefault(r => r.name == names[0])?.transform;
            for (var i = 1; t != null && i < names.Length; i++)
                t = Enumerable.Range(0, t.childCount).Select(t.GetChild).LastOrDefault(c => c.name == names[i]);
            return t?.gameObject;
        }

        /// <summary>
        /// False both for a missing object and for one that is inactive in the hierarchy.
        /// </summary>
        static bool Shows(string path) => Find(path) is { activeInHierarchy: true };

        /// <summary>
        /// Uses the first Text component, falling back to an InputField's text. Returns null when
        /// the object is missing or has neither.
        /// </summary>
        static string Text(string path) => Find(path)?.GetComponents<Text>().FirstOrDefault()?.text ?? Find(path)?.GetComponents<InputField>().FirstOrDefault()?.text;

        /// <summary>
        /// The toast's current text, or null if no toast object exists.
        /// </summary>
        static string Toast() => Text("MainScene/Canvas/Toast");
    }
}
