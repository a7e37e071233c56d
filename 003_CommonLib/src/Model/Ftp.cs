/*
 * Groups user, access, quota and limit values as plain settable properties with no logic of its
 * own.
 */
using System;

namespace CommonLib.Model
{
  public  class Ftp
    {
        public string User { get; set; }
        public string Access { get; set; }
        public bool Disable { get; set; }
        public bool ChangePass { get; set; }
        public string Password { get; set; }
        public string HomeDir { get; set; }
        public int MaxUsers { get; set; }
        /// <summary>
        /// If never assigned, this is DateTime.MinValue rather than null, because DateTime is a
        /// value type.
        /// </summary>
        public DateTime Expiration { get; set; }
        public bool QuotaEnable { get; set; }
        /// <summary>
        /// This limit is a string while the others are ints, so any numeric parsing is left to its
        /// readers.
        /// </summary>
        public string QuotaMax { get; set; }
        public bool LockHomeDir { get; set; }
        public int MaxUp { get; set; }
        public int MaxDown { get; set; }
        public int Free { get; set; }
        public int Sameip { get; set; }
        public int Timeout { get; set; }
        public int HostId { get; set; }

    }
}
