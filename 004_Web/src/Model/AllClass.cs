/*
 * Models one node of an agent's category tree: a parent id, a parent path string, a child count
 * and child string, a root id and a depth, plus display text, a link, a target and a sort order,
 * each tied to a column through DBUtility.DbProperty. The class only holds these values. Nothing
 * here derives ParentStr, ChildStr, RootId or Depth from ParentId, so whatever code writes a node
 * must keep them consistent.
 */
using System;

namespace Model
{
    [Serializable]
    public class AllClass
    {
        /// <summary>
        /// A new node starts with ClassType 1, the name "内容栏目", and the text "0" in both ParentStr
        /// and ChildStr. ParentId, Child, RootId, Depth, Orders and Target stay 0, so every tree
        /// field of a default node reads as zero, whether as a number or as text.
        /// </summary>
        public AllClass()
        {
            
            _classtype = 1;
            _classname = "内容栏目";
            _parentstr = "0";
            _childstr = "0";
            _info = "";
            _linkurl = "";
        }

		#region Property

        
        private int _agentuserid;
        [DBUtility.DbProperty("AgentUserId")]
        public int AgentUserId
        {
            get{ return _agentuserid; }
            set{ _agentuserid = value; }
        }

          private int _id;
        [DBUtility.DbProperty("id",true)]
        public int id
        {
            get{ return _id; }
            set{ _id = value; }
        }

        private int _classtype;
        [DBUtility.DbProperty("ClassType")]
        public int ClassType
        {
            get{ return _classtype; }
            set{ _classtype = value; }
        }

        private string _classname;
        [DBUtility.DbProperty("ClassName")]
        public string ClassName
        {
            get{ return _classname; }
            set{ _classname = value; }
        }

        private int _orders;
        [DBUtility.DbProperty("Orders")]
        public int Orders
        {
            get{ return _orders; }
            set{ _orders = value; }
        }

        private int _parentid;
        [DBUtility.DbProperty("ParentId")]
        public int ParentId
        {
            get{ return _parentid; }
            set{ _parentid = value; }
        }

        private string _parentstr;
        [DBUtility.DbProperty("ParentStr")]
        public string ParentStr
        {
            get{ return _parentstr; }
            set{ _parentstr = value; }
        }

        /// <summary>
        /// Child is an int and ChildStr is a string. They are separate columns, and neither setter
        /// updates the other.
        /// </summary>
        private int _child;
        [DBUtility.DbProperty("Child")]
        public int Child
        {
            get{ return _child; }
            set{ _child = value; }
        }

        private string _childstr;
        [DBUtility.DbProperty("ChildStr")]
        public string ChildStr
        {
            get{ return _childstr; }
            set{ _childstr = value; }
        }

        private int _rootid;
        [DBUtility.DbProperty("RootId")]
        public int RootId
        {
            get{ return _rootid; }
            set{ _rootid = value; }
        }

        private int _depth;
        [DBUtility.DbProperty("Depth")]
        public int Depth
        {
            get{ return _depth; }
            set{ _depth = value; }
        }

        private string _info;
        [DBUtility.DbProperty("Info")]
        public string Info
        {
            get{ return _info; }
            set{ _info = value; }
        }

        private string _linkurl;
        [DBUtility.DbProperty("LinkUrl")]
        public string LinkUrl
        {
            get{ return _linkurl; }
            set{ _linkurl = value; }
        }

        private int _target;
        [DBUtility.DbProperty("Target")]
        public int Target
        {
            get{ return _target; }
            set{ _target = value; }
        }
		#endregion
    }
}
