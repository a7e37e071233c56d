/*
 * Wraps one accepted TCP connection together with a BinaryReader and a BinaryWriter opened on its
 * network stream, plus identity strings set by callers. The connection objects are fixed in the
 * constructor through private setters, and Close releases the reader, writer and client together.
 */
using System.IO;
using System.Net.Sockets;

namespace Core
{
    class ListenerUser
    {
        /// <summary>
        /// Backing fields for the client, reader and writer properties, which can only be assigned
        /// inside this class.
        /// </summary>
        private TcpClient client1;
        private BinaryReader br1;
        private BinaryWriter bw1;
        /// <summary>
        /// These identity strings are never set by this class, so they stay null until a caller
        /// assigns them.
        /// </summary>
        private string _userName;
        private string _SignId;
        private string _GroupId;
        private string _Userid;

        /// <summary>
        /// 功能描述:构造函数
        /// 参    数:无
        /// 返回结果:无
        /// </summary>
        public ListenerUser(TcpClient client)
        {
            // The client must already be connected, because GetStream is called on it immediately.
            // The reader and writer share this one stream.
            this.client = client;
            NetworkStream streams = client.GetStream();
            br = new BinaryReader(streams);
            bw = new BinaryWriter(streams);
        }

        /// <summary>
        /// 建立的Client连接
        /// </summary>
        public TcpClient client
        {
            get { return client1; }
            private set { client1 = value; }
        }

        /// <summary>
        /// 用于读数据的BinaryReader
        /// </summary>
        public BinaryReader br
        {
            get { return br1; }
            private set { br1 = value; }
        }
        /// <summary>
        /// 用于写数据的BinaryWriter
        /// </summary>
        public BinaryWriter bw
        {
            get { return bw1; }
            private set { bw1 = value; }
        }

        /// <summary>
        /// 用户名
        /// </summary>
        public string userName
        {
            get { return _userName; }
            set { _userName = value; }
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string SignId
        {
            get { return _SignId; }
            set { _SignId = value; }
        }
        /// <summary>
        /// 分组Id
        /// </summary>
        public string GroupId
        {
            get { return _GroupId; }
            set { _GroupId = value; }
        }
        /// <summary>
        /// 用户ID值
        /// </summary>
        public string Userid
        {
            get { return _Userid; }
            set { _Userid = value; }
        }

        /// <summary>
        /// 功能描述:关闭通信对象
        /// 参    数:无
        /// 返回结果:无
        /// </summary>
        public void Close()
        {
            // BinaryReader.Close closes the shared stream by default. The writer and the client
            // are then closed as well, so all three are released.
            br.Close();
            bw.Close();
            client.Close();
        }
    }
}
