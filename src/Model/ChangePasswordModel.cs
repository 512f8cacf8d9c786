namespace IXRALIN.Model
{
    /// <summary>
    /// Backing values of the change-password window. ChangePasswordViewModel raises the change
    /// notices and reads null as "".
    /// </summary>
    public class ChangePasswordModel
    {
        public string VisibilityOld { get; set; }

        public string VisibilityNew { get; set; }

        public string VisibilityAgain { get; set; }

        public string OriginalPassword { get; set; }

        public string NewPassword { get; set; }

        public string ConfirmPassword { get; set; }
    }
}
