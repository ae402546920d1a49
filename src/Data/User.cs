namespace Data
{
    /// <summary>
    /// A user account kept on this machine. Id is the account's id on the server; activities are
    /// stored under it.
    /// </summary>
    [DataTable("User")]
    public class User : DataEntry
    {
        public enum UserStatus
        {
            Regular = 0,
            /// <summary>The user has registered the connected device as theirs.</summary>
            DeviceOwner = 1
        }

        public User(int id)
            : base(id)
        {
        }

        #region columns

        [DataColumn("email")]
        public string Email { get; set; }

        [DataColumn("firstName")]
        public string FirstName { get; set; }

        [DataColumn("lastName")]
        public string LastName { get; set; }

        [DataColumn("isLeftHanded")]
        public bool IsLeftHanded { get; set; }

        [DataColumn("status")]
        public UserStatus Status { get; set; }

        #endregion

        /// <summary>
        /// Changes the status and marks the user for the next update (LoginManager.UpdateUser).
        /// </summary>
        public void SetUserStatus(UserStatus status)
        {
            Status = status;
            IsDirty = true;
        }
    }
}
