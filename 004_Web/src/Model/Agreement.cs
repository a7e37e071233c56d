/*
 * Carries one agreement owned by an agent: its name, its body text, a title colour and the agent's
 * integer id, each mapped to a column by DBUtility.DbProperty. The three strings start empty, so
 * an agreement built without input saves blank text rather than null.
 */
using System;

namespace Model
{
    [Serializable]
    public class Agreement
    {
        public Agreement()
        {
            
            _agreename = "";
            _contect = "";
            _titlecolor = "";           
        }

        #region Model

        private int _id;
        [DBUtility.DbProperty("id", true)]
        public int id
        {
            set { _id = value; }
            get { return _id; }
        }
        private string _agreename;
        [DBUtility.DbProperty("AgreeName")]
        public string AgreeName
        {
            set { _agreename = value; }
            get { return _agreename; }
        }
        private string _contect;
        [DBUtility.DbProperty("Contect")]
        public string Contect
        {
            set { _contect = value; }
            get { return _contect; }
        }
        private int _agentuserid;
        [DBUtility.DbProperty("AgentUserId")]
        public int AgentUserId
        {
            set { _agentuserid = value; }
            get { return _agentuserid; }
        }
        /// <summary>
        /// TitleColor is kept as plain text, and no colour format is parsed or enforced here.
        /// </summary>
        private string _titlecolor;
        [DBUtility.DbProperty("TitleColor")]
        public string TitleColor
        {
            set { _titlecolor = value; }
            get { return _titlecolor; }
        }        
        #endregion Model
    }
}
