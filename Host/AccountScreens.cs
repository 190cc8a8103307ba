using System.Reflection;
using Login;
using UI.Main.Home.Personal;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    // What the MAIN scene's login, personal-centre and account prefabs hold beyond what their scripts make up.
    public static partial class MainScenes
    {
        static partial void AccountScreens(GameObject root)
        {
            var pages = root.transform.Find("Canvas/MainPage");
            // The login page's agreement bar opens the agreements over the login page.
            var login = Hidden(pages, "LoginPanel").AddComponent<LoginPage>();
            Add<LoginTncArea>(pages.Find("LoginPanel/panelsHolder/LoginTncArea"), ("basePage", login));
            // The forgot-password panel's two steps.
            var change = Hidden(pages, "ChangePassPanel").transform;
            Add<ChangePassPage>(change, ("step1", change.Find("Bg/Step1").gameObject), ("step2", change.Find("Bg/Step2").gameObject));
            // The labels of the "get code" buttons (the pages compare them to tell a running countdown).
            change.Find("_requireText").GetComponent<Text>().text = "获取验证码";
            foreach (var page in new[] { "ModifyPhonePage/", "AccountVerifyPhonePage/CustomInputField/Group/" })
                pages.Find("PersonalPage/AccountPage/AccountSecurityPage/" + page + "RequireBtn/Text").gameObject.AddComponent<Text>().text = "获取验证码";
            // The profile tab writes the saved nickname and avatar into the personal centre's left panel; its nickname field
            // sits in a holder that opens the keyboard, as the other pages' fields do.
            Hidden(pages, "PersonalPage");
            Add<AccountDataPage>(Hidden(pages, "PersonalPage/AccountPage/AccountDataPage").transform,
                ("parentNickname", pages.Find("PersonalPage/LeftPanel/Line/UserName").GetComponent<Text>()),
                ("parentRawImage", pages.Find("PersonalPage/LeftPanel/UserIconMask/UserIcon").GetComponent<RawImage>()),
                ("nameInputField", pages.Find("PersonalPage/AccountPage/AccountDataPage/NameInput/InputField").GetComponent<InputField>()));
            var data = pages.Find("PersonalPage/AccountPage/AccountDataPage"); // saving, cancelling and the gender choice show only while editing
            foreach (var button in new[] { "saveButton", "cancelButton", "male", "female", "classified" }) data.Find(button).SetParent(data.Find("editPanels"), false);
            // The delete-account dialog the security page shows (a hidden copy to instantiate).
            var index = Hidden(pages, "PersonalPage/AccountPage/AccountSecurityPage/AccountSecurityIndexPage").AddComponent<AccountSecurityIndexPage>();
            index.deleteAccountDialog.SetActive(false);
            index.deleteAccountDialog.AddComponent<DeleteAccountDialog>();
            index.deleteAccountDialog.transform.Find("Message").gameObject.AddComponent<Text>().text = "注销后，账号的资料、收藏和观看记录将被清除且无法恢复。确定注销账号吗？";
            // An eye beside each password field shows and hides the password.
            const string security = "PersonalPage/AccountPage/AccountSecurityPage/";
            foreach (var path in new[] { "LoginPanel/panelsHolder/PwdLogin/PwdInputField", "ChangePassPanel/Bg/Step2/Pass1Input/InputField",
                         "ChangePassPanel/Bg/Step2/Pass2Input/InputField", security + "ModifyPasswordPage/Password1InputField/Group/InputField",
                         security + "ModifyPasswordPage/Password2InputField/Group/InputField" })
            {
                var field = pages.Find(path).GetComponent<InputField>();
                field.contentType = InputField.ContentType.Password;
                Add<PasswordVisibleButton>(field.transform.parent.Find("ShowPassword"), ("targetTextField", field));
            }
            // Six avatar buttons to choose from.
            var avatars = Hidden(pages, "ChangeAvatarPanel").transform.Find("Bg/UserAvatars");
            for (var i = 1; i <= 6; i++) avatars.Find("Avatar" + i).gameObject.AddComponent<AvatarButtonScript>();
            // The on-screen keyboard, opened by clicking the holder of an account page's input field.
            var keyboard = root.transform.Find("Canvas/Keyboard").gameObject;
            keyboard.SetActive(false);
            keyboard.AddComponent<Ime.FullIME>();
            foreach (var (page, fields) in new[]
                     {
                         ("PersonalPage/AccountPage/AccountDataPage", new[] { "NameInput" }),
                         ("ChangePassPanel", new[] { "Bg/Step1/AccountInput", "Bg/Step1/CodeInput", "Bg/Step2/Pass1Input", "Bg/Step2/Pass2Input" }),
                         (security + "AccountVerifyPhonePage", new[] { "CustomInputField/Group" }),
                         (security + "ModifyPasswordPage", new[] { "Password1InputField/Group", "Password2InputField/Group" }),
                         (security + "ModifyPhonePage", new[] { "PhoneInputField/Group", "CodeInputField/Group" })
                     })
                foreach (var field in fields)
                    Add<InputObserver>(Hidden(pages, page).transform.Find(field + "/InputField"), ("_engine", keyboard));
        }

        // The object at the path, hidden (pages start hidden: their scripts wake when shown).
        static GameObject Hidden(Transform parent, string path)
        {
            var go = parent.Find(path).gameObject;
            go.SetActive(false);
            return go;
        }

        // A component whose serialized fields point where its prefab points them, not at made-up children.
        static T Add<T>(Transform t, params (string Field, object Value)[] fields) where T : Component
        {
            var c = t.gameObject.AddComponent<T>();
            foreach (var (name, value) in fields)
            {
                for (var i = t.childCount - 1; i >= 0; i--)
                    if (t.GetChild(i).name == name) Object.DestroyImmediate(t.GetChild(i).gameObject);
                typeof(T).GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(c, value);
            }
            return c;
        }
    }
}
