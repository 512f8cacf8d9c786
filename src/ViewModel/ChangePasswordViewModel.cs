/*
 * Backs a change-password dialog: the old, new and repeated password live in a
 * ChangePasswordModel, and each setter also updates a matching visibility string. Two commands run
 * the same checks. The new and repeated entries must be equal and not empty, and the old password
 * is then compared with the stored "user" entry and then the "admin" entry through
 * PasswordMatches. A "user" match hands the new password to the action delegate, while an "admin"
 * match writes a fresh HashPassword value itself; ChangePasswordToClose then tells the view to
 * close. HashPassword and PasswordMatches are static, and LoginViewModel also calls
 * PasswordMatches.
 */
using System;
using System.Text;
using System.Windows;
using IXRALIN.资源;

namespace IXRALIN.ViewModel
{
    class ChangePasswordViewModel : Common.NotificationObject
    {
        /// <summary>
        /// Receives the new password when the old one matches the "user" entry. It must be set
        /// before that branch runs, because it is invoked without a null check.
        /// </summary>
        public Action<String> action;
        /// <summary>
        /// OriginalPassword's setter drives this value. A null model value reads as an empty
        /// string, so bindings never get null.
        /// </summary>
        public string VisibilityOld
        {
            get
            {
                if (model.VisibilityOld != null)
                {
                    return model.VisibilityOld;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                model.VisibilityOld = value;
                this.RaisePropertyChanged("VisibilityOld");
            }
        }
        /// <summary>
        /// NewPassword's setter drives this value, and null reads as an empty string.
        /// </summary>
        public string VisibilityNew
        {
            get
            {
                if (model.VisibilityNew != null)
                {
                    return model.VisibilityNew;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                model.VisibilityNew = value;
                this.RaisePropertyChanged("VisibilityNew");
            }
        }
        /// <summary>
        /// ConfirmPassword's setter drives this value, and null reads as an empty string.
        /// </summary>
        public string VisibilityAgain
        {
            get
            {
                if (model.VisibilityAgain != null)
                {
                    return model.VisibilityAgain;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                model.VisibilityAgain = value;
                this.RaisePropertyChanged("VisibilityAgain");
            }
        }

        /// <summary>
        /// Hashing and checking share this count. It is not written into the stored "salt:hash"
        /// text, so changing it makes every salted value stored before fail PasswordMatches.
        /// </summary>
        private const int HashIterations = 100000;

        /// <summary>
        /// The stored form of a password: a random 16-byte salt
        /// and the PBKDF2-SHA256 hash of the password with it, as Base64 text "salt:hash". Check a
        /// stored value with PasswordMatches, since the salt makes each result differ.
        /// </summary>
        public static string HashPassword(string password)
        {
            byte[] salt = System.Security.Cryptography.RandomNumberGenerator.GetBytes(16);
            byte[] hash = System.Security.Cryptography.Rfc2898DeriveBytes.Pbkdf2(password, salt, HashIterations, System.Security.Cryptography.HashAlgorithmName.SHA256, 32);
            // The 16 salt bytes become 24 Base64 characters and the 32 hash bytes become 44,
            // giving 69 characters with one ':'. Base64 never contains ':', so PasswordMatches
            // splits such a value into exactly two parts.
            return Convert.ToBase64String(salt) + ":" + Convert.ToBase64String(hash);
        }

        /// <summary>
        /// True when password gives the stored value. A value without ':' is one written by earlier
        /// versions, like the built-in admin entry: the hex of MD5 bytes 4 and 5, e.g. "7EA2".
        /// </summary>
        public static bool PasswordMatches(string password, string stored)
        {
            // A null stored value throws here. Any value with no colon, or with two or more, has a
            // part count other than two and goes to the legacy check.
            string[] parts = stored.Split(':');
            if (parts.Length != 2)
            {
                var md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
                // BitConverter writes the two bytes as uppercase hex with a dash, such as "AB-CD".
                // The dash is removed below, and Equals is case-sensitive, so a stored legacy
                // value must be uppercase to match.
                string legacyHash = BitConverter.ToString(md5.ComputeHash(System.Text.Encoding.Default.GetBytes(password)), 4, 2);
                return legacyHash.Replace("-", "").Equals(stored);
            }
            // The salt comes from the first part. Malformed Base64 in either part throws
            // FormatException instead of returning false.
            byte[] hash = System.Security.Cryptography.Rfc2898DeriveBytes.Pbkdf2(password, Convert.FromBase64String(parts[0]), HashIterations, System.Security.Cryptography.HashAlgorithmName.SHA256, 32);
            // FixedTimeEquals returns false when the lengths differ; otherwise it compares every
            // byte without stopping at the first difference.
            return System.Security.Cryptography.CryptographicOperations.FixedTimeEquals(hash, Convert.FromBase64String(parts[1]));
        }

        private Common.BaseCommand reset_Password;
        private Common.BaseCommand enterdown;
        private Common.BaseCommand changePasswordClick;
        public Common.BaseCommand change_password_Loaded;
        public Common.BaseCommand Change_password_Loaded
        {
            get
            {
                if (change_password_Loaded == null)
                {
                    change_password_Loaded = new Common.BaseCommand((o) =>
                    {
                    });
                }
                return change_password_Loaded;
            }
        }
        private Boolean changePasswordToClose = false;
        /// <summary>
        /// Set this to true to ask the view to close. The setter raises PropertyChanged only for
        /// true, so setting it back to false stores the value without notifying anyone.
        /// </summary>
        public Boolean ChangePasswordToClose
        {
            get
            {
                return changePasswordToClose;
            }
            set
            {
                changePasswordToClose = value;
                if (changePasswordToClose)
                {
                    RaisePropertyChanged("ChangePasswordToClose");
                }
            }
        }
        public Common.BaseCommand Reset_Password
        {
            get
            {
                if(reset_Password == null)
                {
                    reset_Password = new Common.BaseCommand((o) =>
                    {
                        // Overwrites the "user" entry with a freshly salted hash of a fixed
                        // default password, so the previous user password stops matching. The
                        // "admin" entry is left unchanged.
                        Common.ReadWrite.Registry_Set("user", HashPassword("123456"));
                        System.Windows.MessageBox.Show("重置成功！", " ", MessageBoxButton.OK, MessageBoxImage.None);
                        ChangePasswordToClose = true;
                    });
                }
                return reset_Password;
            }
        }

        public Common.BaseCommand Enterdown
        {
            get
            {
                if(enterdown == null)
                {
                    // The checks run in order: new and repeated entries must be equal, then
                    // non-empty, then the old password is tried against "user" before "admin". A
                    // password that matches both entries is therefore handled as the user's.
                    enterdown = new Common.BaseCommand((o) =>
                    {
                        // Both getters turn a null model value into "", so Equals never meets null
                        // here.
                        if (NewPassword.Equals(ConfirmPassword))
                        {
                            if (NewPassword == "")
                            {
                                System.Windows.MessageBox.Show("新密码不能为空！", " ", MessageBoxButton.OK, MessageBoxImage.None);
                                return;
                            }
                            // A user match writes nothing to the registry here; storing the new
                            // password is up to whatever was assigned to action.
                            if (PasswordMatches(OriginalPassword, Common.ReadWrite.Registry_get("user")))
                            {
                                ChangePasswordToClose = true;
                                action.Invoke(NewPassword);
                            }
                            else if (PasswordMatches(OriginalPassword, Common.ReadWrite.Registry_get("admin")))
                            {
                                // The new admin password is stored in salted form, so later checks
                                // take PasswordMatches's two-part path instead of the legacy one.
                                Common.ReadWrite.Registry_Set("admin", HashPassword(NewPassword));
                                System.Windows.MessageBox.Show("修改成功！", " ", MessageBoxButton.OK, MessageBoxImage.None);
                                ChangePasswordToClose = true;
                            }
                            else
                            {
                                System.Windows.MessageBox.Show("原密码错误！", " ", MessageBoxButton.OK, MessageBoxImage.None);
                            }
                        }
                        else
                        {
                            System.Windows.MessageBox.Show("两次输入密码不一致！", " ", MessageBoxButton.OK, MessageBoxImage.None);
                        }
                    });
                }
                return enterdown;
            }
        }

        public Common.BaseCommand ChangePasswordClick
        {
            get
            {
                if(changePasswordClick == null)
                {
                    // Runs the same checks with the same outcomes as Enterdown, so a change to one
                    // needs the same change in the other.
                    changePasswordClick = new Common.BaseCommand((o) =>
                    {
                        if (NewPassword.Equals(ConfirmPassword))
                        {
                            if (NewPassword == "")
                            {
                                System.Windows.MessageBox.Show("新密码不能为空！", " ", MessageBoxButton.OK, MessageBoxImage.None);
                                return;
                            }
                            if (PasswordMatches(OriginalPassword, Common.ReadWrite.Registry_get("user")))
                            {
                                ChangePasswordToClose = true;
                                action.Invoke(NewPassword);
                            }
                            else if (PasswordMatches(OriginalPassword, Common.ReadWrite.Registry_get("admin")))
                            {
                                Common.ReadWrite.Registry_Set("admin", HashPassword(NewPassword));
                                System.Windows.MessageBox.Show("修改成功！", " ", MessageBoxButton.OK, MessageBoxImage.None);
                                ChangePasswordToClose = true;
                            }
                            else
                            {
                                System.Windows.MessageBox.Show("原密码错误！", " ", MessageBoxButton.OK, MessageBoxImage.None);
                            }
                        }
                        else
                        {
                            System.Windows.MessageBox.Show("两次输入密码不一致！", " ", MessageBoxButton.OK, MessageBoxImage.None);
                        }
                    });
                }
                return changePasswordClick;
            }
        }

        public String OriginalPassword
        {
            get
            {
                if (model.OriginalPassword != null)
                {
                    return model.OriginalPassword;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                // value.Length throws on null, so a cleared field must arrive as an empty string.
                // Any text sets VisibilityOld to "Hidden", and an empty value switches it back.
                if (value.Length > 0)
                {
                    VisibilityOld = "Hidden";
                }
                else
                {
                    VisibilityOld = "Visibility";
                }
                model.OriginalPassword = value;
                RaisePropertyChanged("OriginalPassword");
            }
        }
        public String NewPassword
        {
            get
            {
                if (model.NewPassword != null)
                {
                    return model.NewPassword;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                // Works like OriginalPassword's setter: null throws, and the text length decides
                // VisibilityNew.
                if (value.Length > 0)
                {
                    VisibilityNew = "Hidden";
                }
                else
                {
                    VisibilityNew = "Visibility";
                }
                model.NewPassword = value;
                RaisePropertyChanged("NewPassword");
            }
        }
        public String ConfirmPassword
        {
            get
            {
                if (model.ConfirmPassword != null)
                {
                    return model.ConfirmPassword;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                // Works like OriginalPassword's setter: null throws, and the text length decides
                // VisibilityAgain.
                if (value.Length > 0)
                {
                    VisibilityAgain = "Hidden";
                }
                else
                {
                    VisibilityAgain = "Visibility";
                }
                model.ConfirmPassword = value;
                RaisePropertyChanged("ConfirmPassword");
            }
        }

        /// <summary>
        /// This single model backs every text and visibility property above. The getters turn its
        /// null values into "".
        /// </summary>
        private Model.ChangePasswordModel model = new Model.ChangePasswordModel();
    }
}
