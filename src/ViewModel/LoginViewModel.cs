/*
 * Drives the login window. Login_Loaded shows a random six-digit number and, on first run, seeds
 * the registry with a legacy admin value and a language. LoginClick checks Password against the
 * "user" entry and then the "admin" entry with ChangePasswordViewModel.PasswordMatches. A match
 * records the role under "state", raises LoginState or LoginStateadmin, shows a success message
 * and sets ToClose. Enterdown just runs LoginClick.
 */
using IXRALIN.Model;
using IXRALIN.ViewModel.Common;
using System;
using System.Text;
using System.Windows;
using IXRALIN.资源;

namespace IXRALIN.ViewModel
{
    /// <summary>
    /// Parameterless callback type shared by both login events.
    /// </summary>
    public delegate void LoginState();

    public class LoginViewModel : NotificationObject
    {
        public event LoginState LoginState;
        public event LoginState LoginStateadmin;

        private bool toClose = false;

        public bool _txtAFocus;
        public bool TxtAFocus
        {
            get
            {
                return _txtAFocus;
            }
            set
            {
                _txtAFocus = value;
                RaisePropertyChanged("TxtAFocus");
            }
        }
        public static String permissions;
        private BaseCommand loginClick;
        private BaseCommand enterdown;
        public BaseCommand login_Loaded;
        public BaseCommand Login_Loaded
        {
            get
            {
                if (login_Loaded == null)
                {
                    // This runs when the getter is first read, before the command exists, not when
                    // the command executes.
                    TxtAFocus = true;
                    login_Loaded = new BaseCommand((o) =>
                    {
                        try
                        {
                            byte[] randomBytes = new byte[4];
                            using (var rng = new System.Security.Cryptography.RNGCryptoServiceProvider())
                            {
                                rng.GetBytes(randomBytes);
                            }
                            // The remainder is 0 to 899998, so the result ranges from 100000 to
                            // 999998. For example, a random value of 899999 leaves 0 and gives
                            // 100000.
                            Dynamic_password = 100000 + (int)(BitConverter.ToUInt32(randomBytes, 0) % 899999);
                            // App sets the thread culture to the invariant one, so the machine's language comes
                            // from the installed UI culture.
                            if (System.Globalization.CultureInfo.InstalledUICulture.Name == "zh-CN")
                            {
                                // Seeding happens only when the registry item is missing, so an
                                // existing admin value and language are kept. The two branches
                                // differ only in the language they write.
                                if (!ReadWrite.IsRegeditItemExist())
                                {
                                    // This value has no ':', so PasswordMatches checks it through
                                    // its legacy path.
                                    ReadWrite.Registry_Set("admin", "7EA2");
                                    ReadWrite.Registry_Set("language", "chinese");
                                }
                            }
                            else
                            {
                                if (!ReadWrite.IsRegeditItemExist())
                                {
                                    ReadWrite.Registry_Set("admin", "7EA2");
                                    ReadWrite.Registry_Set("language", "english");
                                }
                            }
                        }
                        catch (Exception) { }
                    });
                }
                return login_Loaded;
            }
        }
        /// <summary>
        /// Notifies only when set to true.
        /// </summary>
        public Boolean ToClose
        {
            get
            {
                return toClose;
            }
            set
            {
                toClose = value;
                if (toClose)
                {
                    RaisePropertyChanged("ToClose");
                }
            }
        }


        public BaseCommand LoginClick
        {
            get
            {
                if (loginClick == null)
                {
                    loginClick = new BaseCommand((o) =>
                    {
                        try
                        {
                            // The "user" entry is tried first, so a password that matches both
                            // entries logs in as user.
                            if (ChangePasswordViewModel.PasswordMatches(Password, ReadWrite.Registry_get("user")))
                            {
                                ReadWrite.Registry_Set("state", "user");
                                LoginState?.Invoke();
                                IXRALIN.资源.MessageBox.Success(Application.Current.FindResource("LoginSuccess"));
                                ToClose = true;
                            }
                            else if (ChangePasswordViewModel.PasswordMatches(Password, ReadWrite.Registry_get("admin")))
                            {
                                ReadWrite.Registry_Set("state", "admin");
                                LoginStateadmin?.Invoke();
                                IXRALIN.资源.MessageBox.Success(Application.Current.FindResource("LoginSuccess"));
                                ToClose = true;
                                
                            }
                            else
                            {
                                IXRALIN.资源.MessageBox.Warning(Application.Current.FindResource("ThePasswordIsIncorrect"));
                            }
                        }
                        catch (Exception) { }
                    });
                }
                return loginClick;
            }
        }

        public String Password
        {
            get
            {
                if (model.Password != null)
                {
                    return model.Password;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                // value.Length throws on null. Any text sets Visibility to Hidden, and an empty
                // value sets it to Visible.
                if (value.Length > 0)
                {
                    Visibility = Visibility.Hidden;
                }
                else
                {
                    Visibility = Visibility.Visible;
                }
                model.Password = value;
                RaisePropertyChanged("Password");
            }
        }
        public Visibility Visibility
        {
            get
            {
                return model.Visibility;
            }
            set
            {
                model.Visibility = value;
                RaisePropertyChanged("Visibility");
            }
        }

        public String ID
        {
            get
            {
                return model.Id;
            }
        }


        public BaseCommand Enterdown
        {
            get
            {
                if (enterdown == null)
                {
                    enterdown = new BaseCommand((o) =>
                    {
                        // Reuses LoginClick so both triggers share one check and one set of
                        // outcomes.
                        LoginClick.Execute(null);
                    });
                }
                return enterdown;
            }
        }

        public int Dynamic_password
        {
            get
            {
                return model.dynamic_password;
            }
            set
            {
                model.dynamic_password = value;
                RaisePropertyChanged("Dynamic_password");
            }
        }
        LoginModel model = new LoginModel();
    }
}
