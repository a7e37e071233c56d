/*
 * Holds one article row: its content, type code, owning agent user id and read count. Each
 * property is tagged with the name of the column it maps to.
 */
using System;

namespace Model
{
    /// <summary>
    /// 文章信息
    /// </summary>
    [Serializable]
    public class SysArticle
    {
        private int _id;
        private string _artcontent;
        private int _agentuserid;
        private int _sysarticletype;
        private int _readcount;
        /// <summary>
        /// Only the content gets a value here. A new article therefore reads as type 0, with zero
        /// reads and an owner id of 0, until the caller sets these.
        /// </summary>
        public SysArticle()
        {
            _artcontent = "";
        }

        #region  实体属性
        /// <summary>
        /// 文章类型0:首页轮播图1：行业产品介绍文档2：首页新闻3:服务协议4:行业产品新闻5:系统网络图片
        /// </summary>
        [DBUtility.DbProperty("SysArticleType")]
        public int SysArticleType
        {
            get { return _sysarticletype; }
            set { _sysarticletype = value; }
        }


        /// <summary>
        /// id is the only property whose tag carries the extra true flag.
        /// </summary>
        [DBUtility.DbProperty("id", true)]
        public int id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// 文章内容
        /// </summary>
        [DBUtility.DbProperty("ArtContent")]
        public string ArtContent
        {
            get { return _artcontent; }
            set { _artcontent = value; }
        }


        /// <summary>
        /// 用户Id
        /// </summary>
        [DBUtility.DbProperty("AgentUserId")]
        public int AgentUserId
        {
            get { return _agentuserid; }
            set { _agentuserid = value; }
        }

        /// <summary>
        /// 阅读次数
        /// </summary>
        [DBUtility.DbProperty("ReadCount")]
        public int ReadCount
        {
            get { return _readcount; }
            set { _readcount = value; }
        }


        #endregion
    }
}
