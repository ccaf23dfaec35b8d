using System;
using MelvoLin.CommonData;

namespace LordeVik.Event
{
    /// <summary>Raised by UserDetailsForm with the user it has saved.</summary>
    public delegate void UpdateUserEventHandler(object source, UserEventArgs e);

    public class UserEventArgs : EventArgs
    {
        public User mUser;

        public UserEventArgs(User user)
        {
            mUser = user;
        }
    }
}
