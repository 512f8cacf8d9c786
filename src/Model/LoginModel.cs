/*
 * Holds a login Id, Password, Visibility and a public dynamic_password field starting at 0; none
 * of these raise change notifications.
 */
using IXRALIN.ViewModel.Common;
using System.Windows;

namespace IXRALIN.Model
{
    public class LoginModel:NotificationObject
    {
        public string Id { get; set; }
        public string Password { get; set; }

        public Visibility Visibility {get;set;}

        public int dynamic_password = 0;
    }
}
