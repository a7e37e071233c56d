/*
 * Holds eight process-wide counts, each with a default value and a public getter and setter.
 * Because they are static, a value set anywhere applies to every request in the application until
 * it is set again or the application restarts.
 */
namespace Web.Lib
{
    public static class PublicSN
    {
        /// <summary>
        /// These starting values hold until a setter runs. No bounds are enforced, so zero or
        /// negative values are stored as given.
        /// </summary>
        private static int _hostnum = 100;
        private static int _domainnum =50;
        private static int _mailnum =20;
        private static int _databasenum = 20;

        private static int _rentnum=100;
        private static int _ttsnum=100;
        private static int _vpsnum=100;

        /// <summary>
        /// AgentNum starts at 1, lower than every other default.
        /// </summary>
        private static int _agentnum =1;

        public static int HostNum
        {
            get { return _hostnum; }
            set { _hostnum = value; }
        }

        public static int DomainNum
        {
            get { return _domainnum; }
            set { _domainnum = value; }
        }

        public static int MailNum
        {
            get { return _mailnum; }
            set { _mailnum = value; }
        }

        public static int DataBaseNum
        {
            get { return _databasenum; }
            set { _databasenum = value; }
        }

        public static int RentNum
        {
            get { return _rentnum; }
            set { _rentnum = value; }
        }

        public static int TTSNum
        {
            get { return _ttsnum; }
            set { _ttsnum = value; }
        }

        public static int VPSNum
        {
            get { return _vpsnum; }
            set { _vpsnum = value; }
        }

        public static int AgentNum
        {
            get { return _agentnum; }
            set { _agentnum = value; }
        }
    }
}
