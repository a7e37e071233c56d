/*
 * Turns positional string arrays from a caller into a CommonLib.Model.Mail and forwards them to
 * Core.Mail.Manage, wrapping each outcome in a ReturnModel. Every method that takes a string array
 * unpacks it inside a try block, so a short or null array ends the call with
 * ErrorCode.Mail_MailPassNotEn before Manage is called. Index layouts differ from method to
 * method, so a caller must build the array for the exact method it calls. TestMail runs
 * CheckMailSetup first, which copies the application's mail files into the setup folder; the other
 * methods share no state and can be called in any order.
 */
using CommonLib;
using CommonLib.Enums;
using CommonLib.Model;
using Core.FileControl;
using Core.Mail;
using System;
using System.Runtime.CompilerServices;

namespace Core.BLL
{
	/// <summary>
	/// All members are static and the class has no fields, so concurrent calls share nothing here.
	/// </summary>
	public class Mail
	{
		/// <summary>
		/// Requires MailSetupPath to name an existing directory; otherwise it returns
		/// Mail_MailPathNotExits without copying anything.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ReturnModel CheckMailSetup(CommonLib.Model.Mail mail)
		{
			ReturnModel returnModel = new ReturnModel();
			if (!System.IO.Directory.Exists(mail.MailSetupPath))
			{
				returnModel.ReturnState = false;
				returnModel.BackInfo = ErrorCode.Mail_MailPathNotExits;
				return returnModel;
			}
			try
			{
				// Both paths are built by plain concatenation, so MailSetupPath must end with a
				// backslash: "D:\MailServer\" gives "D:\MailServer\files\", while "D:\MailServer"
				// would give "D:\MailServerfiles\".
				string sourceDirName = Common.GetAppPath() + "mail\\files\\";
				string destDirName = mail.MailSetupPath + "files\\";
				DirectoryUtility.CopyFiles(sourceDirName, destDirName, true, true);
				returnModel.ReturnState = true;
				returnModel.BackInfo = ErrorCode.Mail_MailOperaterSuccess;
				return returnModel;
			}
			catch
			{
				// Any exception from the copy is reported with the same code as a missing
				// directory, so callers cannot tell the two cases apart.
				returnModel.ReturnState = false;
				returnModel.BackInfo = ErrorCode.Mail_MailPathNotExits;
				return returnModel;
			}
		}

		/// <summary>
		/// Expects [MailUrl, MailAPIPass, Domain].
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ReturnModel DelUserDomain(string[] mailStr)
		{
			ReturnModel returnModel = new ReturnModel();
			CommonLib.Model.Mail mail = new CommonLib.Model.Mail();
			try
			{
				mail.MailUrl = mailStr[0];
				mail.MailAPIPass = mailStr[1];
				mail.Domain = mailStr[2];
			}
			catch
			{
				returnModel.ReturnState = false;
				returnModel.BackInfo = ErrorCode.Mail_MailPassNotEn;
				return returnModel;
			}
			string result = Core.Mail.Manage.DelUserDomain(mail);
			// Only the exact, case-sensitive reply "ok" counts as success; any other text maps to
			// Mail_MailDelFail.
			if (result.Equals("ok"))
			{
				returnModel.ReturnState = true;
				returnModel.BackInfo = ErrorCode.Mail_MailDelSuccess;
				return returnModel;
			}
			returnModel.ReturnState = false;
			returnModel.BackInfo = ErrorCode.Mail_MailDelFail;
			return returnModel;
		}

		/// <summary>
		/// Expects [MailUrl, MailSetupPath, MailAPIPass, Domain, Domainmxuser, username, userpass,
		/// Domainmxsize, DomainEndDate]. Index 1 is the setup path here, while in DelUserDomain it
		/// is the API password.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ReturnModel AddUserDomain(string[] mailStr)
		{
			ReturnModel returnModel = new ReturnModel();
			CommonLib.Model.Mail mail = new CommonLib.Model.Mail();
			try
			{
				mail.MailUrl = mailStr[0];
				mail.MailSetupPath = mailStr[1];
				mail.MailAPIPass = mailStr[2];
				mail.Domain = mailStr[3];
				mail.Domainmxuser = mailStr[4];
				mail.username = mailStr[5];
				mail.userpass = mailStr[6];
				// An unparsable size or date does not fail the call, because the second arguments
				// supply replacement values: 0 for the size and the current time for the end date.
				mail.Domainmxsize = ToObj.GetInt32(mailStr[7], 0);
				mail.DomainEndDate = ToObj.GetDateTime(mailStr[8], DateTime.Now);
			}
			catch
			{
				returnModel.ReturnState = false;
				returnModel.BackInfo = ErrorCode.Mail_MailPassNotEn;
				return returnModel;
			}
			string result = Core.Mail.Manage.AddUserDomain(mail);
			if (result.Equals("ok"))
			{
				returnModel.ReturnState = true;
				returnModel.BackInfo = ErrorCode.Mail_MailAddSuccess;
				return returnModel;
			}
			returnModel.ReturnState = false;
			// The server's reply is appended after a colon, so the caller sees the failure code
			// followed by the text that explains why adding failed.
			returnModel.BackInfo = ErrorCode.Mail_MailAddFail + ":" + result;
			return returnModel;
		}

		/// <summary>
		/// Expects [MailUrl, MailSetupPath, MailAPIPass].
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ReturnModel TestMail(string[] mailStr)
		{
			ReturnModel returnModel = new ReturnModel();
			CommonLib.Model.Mail mail = new CommonLib.Model.Mail();
			try
			{
				mail.MailUrl = mailStr[0];
				mail.MailSetupPath = mailStr[1];
				mail.MailAPIPass = mailStr[2];
			}
			catch
			{
				returnModel.ReturnState = false;
				returnModel.BackInfo = ErrorCode.Mail_MailPassNotEn;
				return returnModel;
			}
			// The setup check runs before the server test, so the mail files are already copied
			// when the server is asked. A failing check is returned unchanged.
			ReturnModel setupCheck = CheckMailSetup(mail);
			if (!setupCheck.ReturnState)
			{
				return setupCheck;
			}
			string result = Core.Mail.Manage.TestMailServer(mail);
			// The reply is read as three cases: "true" passes, "false" maps to Mail_Test_Pwd_INC,
			// and any other text is treated as a server error.
			if (result.Equals("true"))
			{
				returnModel.ReturnState = true;
				returnModel.BackInfo = ErrorCode.Mail_Test_Success;
				return returnModel;
			}
			if (result.Equals("false"))
			{
				returnModel.ReturnState = false;
				returnModel.BackInfo = ErrorCode.Mail_Test_Pwd_INC;
				return returnModel;
			}
			returnModel.ReturnState = false;
			returnModel.BackInfo = ErrorCode.Mail_MailServerErr;
			return returnModel;
		}

		/// <summary>
		/// Expects [MailUrl, MailAPIPass, Domain].
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ReturnModel GetManageDomainInfo(string[] mailStr)
		{
			ReturnModel returnModel = new ReturnModel();
			CommonLib.Model.Mail mail = new CommonLib.Model.Mail();
			try
			{
				mail.MailUrl = mailStr[0];
				mail.MailAPIPass = mailStr[1];
				mail.Domain = mailStr[2];
			}
			catch
			{
				returnModel.ReturnState = false;
				returnModel.BackInfo = ErrorCode.Mail_MailPassNotEn;
				return returnModel;
			}
			string domainInfo = Core.Mail.Manage.GetManageDomainInfo(mail);
			string domainUsers = Core.Mail.Manage.GetUserByDomain(mail);
			// BackInfo becomes a two-element array, with the domain info at index 0 and the
			// domain's users at index 1. ReturnState is set to true whatever the two replies
			// contain.
			string[] info = new string[2]
			{
				domainInfo,
				domainUsers
			};
			returnModel.ReturnState = true;
			returnModel.BackInfo = info;
			return returnModel;
		}

		/// <summary>
		/// Expects [MailUrl, MailAPIPass, user]; the user is passed separately rather than stored
		/// on the model. Here and in the methods that follow it, ReturnState is true whenever the
		/// array unpacks, and the real answer is Manage's reply, placed in BackInfo as returned.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ReturnModel IsDomainAdmin(string[] mailStr)
		{
			ReturnModel returnModel = new ReturnModel();
			CommonLib.Model.Mail mail = new CommonLib.Model.Mail();
			string user = "";
			try
			{
				mail.MailUrl = mailStr[0];
				mail.MailAPIPass = mailStr[1];
				user = mailStr[2];
			}
			catch
			{
				returnModel.ReturnState = false;
				returnModel.BackInfo = ErrorCode.Mail_MailPassNotEn;
				return returnModel;
			}
			returnModel.ReturnState = true;
			returnModel.BackInfo = Core.Mail.Manage.IsDomainAdmin(mail, user);
			return returnModel;
		}

		/// <summary>
		/// Expects [MailUrl, MailAPIPass, Domain, end date].
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ReturnModel ChaDomainEndDate(string[] mailStr)
		{
			ReturnModel returnModel = new ReturnModel();
			CommonLib.Model.Mail mail = new CommonLib.Model.Mail();
			try
			{
				mail.MailUrl = mailStr[0];
				mail.MailAPIPass = mailStr[1];
				mail.Domain = mailStr[2];
				// An end date that cannot be parsed is replaced by 2170-01-01 23:59:59.
				mail.DomainEndDate = ToObj.GetDateTime(mailStr[3], DateTime.Parse("2170-01-01 23:59:59.000"));
			}
			catch
			{
				returnModel.ReturnState = false;
				returnModel.BackInfo = ErrorCode.Mail_MailPassNotEn;
				return returnModel;
			}
			returnModel.ReturnState = true;
			returnModel.BackInfo = Core.Mail.Manage.ChaDomainEndDate(mail);
			return returnModel;
		}

		/// <summary>
		/// Expects [MailUrl, MailAPIPass, Domain, size]; a size that is not an integer becomes 0.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ReturnModel ChaDomainMxSize(string[] mailStr)
		{
			ReturnModel returnModel = new ReturnModel();
			CommonLib.Model.Mail mail = new CommonLib.Model.Mail();
			try
			{
				mail.MailUrl = mailStr[0];
				mail.MailAPIPass = mailStr[1];
				mail.Domain = mailStr[2];
				mail.Domainmxsize = ToObj.GetInt32(mailStr[3], 0);
			}
			catch
			{
				returnModel.ReturnState = false;
				returnModel.BackInfo = ErrorCode.Mail_MailPassNotEn;
				return returnModel;
			}
			returnModel.ReturnState = true;
			returnModel.BackInfo = Core.Mail.Manage.ChaDomainMxSize(mail);
			return returnModel;
		}

		/// <summary>
		/// Expects [MailUrl, MailAPIPass, Domain, Domainmxuser]; every entry is a plain string, so
		/// only a short array fails.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ReturnModel ChaDomainMxUser(string[] mailStr)
		{
			ReturnModel returnModel = new ReturnModel();
			CommonLib.Model.Mail mail = new CommonLib.Model.Mail();
			try
			{
				mail.MailUrl = mailStr[0];
				mail.MailAPIPass = mailStr[1];
				mail.Domain = mailStr[2];
				mail.Domainmxuser = mailStr[3];
			}
			catch
			{
				returnModel.ReturnState = false;
				returnModel.BackInfo = ErrorCode.Mail_MailPassNotEn;
				return returnModel;
			}
			returnModel.ReturnState = true;
			returnModel.BackInfo = Core.Mail.Manage.ChaDomainMxUser(mail);
			return returnModel;
		}

		/// <summary>
		/// Expects [MailUrl, MailAPIPass, user email].
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ReturnModel DelMailUser(string[] mailStr)
		{
			ReturnModel returnModel = new ReturnModel();
			CommonLib.Model.Mail mail = new CommonLib.Model.Mail();
			string userEmail = "";
			try
			{
				mail.MailUrl = mailStr[0];
				mail.MailAPIPass = mailStr[1];
				userEmail = mailStr[2];
			}
			catch
			{
				returnModel.ReturnState = false;
				returnModel.BackInfo = ErrorCode.Mail_MailPassNotEn;
				return returnModel;
			}
			string result = Core.Mail.Manage.DelMailUser(mail, userEmail);
			// Only the reply "ok" counts as success; any other reply maps to Mail_MailDelUserFail.
			if (result == "ok")
			{
				returnModel.ReturnState = true;
				returnModel.BackInfo = ErrorCode.Mail_MailDelUserSuccess;
				return returnModel;
			}
			returnModel.ReturnState = false;
			returnModel.BackInfo = ErrorCode.Mail_MailDelUserFail;
			return returnModel;
		}

		/// <summary>
		/// Expects [MailUrl, MailAPIPass, user email].
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ReturnModel CheckIsUser(string[] mailStr)
		{
			ReturnModel returnModel = new ReturnModel();
			CommonLib.Model.Mail mail = new CommonLib.Model.Mail();
			string userEmail = "";
			try
			{
				mail.MailUrl = mailStr[0];
				mail.MailAPIPass = mailStr[1];
				userEmail = mailStr[2];
			}
			catch
			{
				returnModel.ReturnState = false;
				returnModel.BackInfo = ErrorCode.Mail_MailPassNotEn;
				return returnModel;
			}
			returnModel.ReturnState = true;
			returnModel.BackInfo = Core.Mail.Manage.CheckIsUser(mail, userEmail);
			return returnModel;
		}

		/// <summary>
		/// Expects [MailUrl, MailAPIPass, user email, new password].
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ReturnModel ChangeUserPass(string[] mailStr)
		{
			ReturnModel returnModel = new ReturnModel();
			CommonLib.Model.Mail mail = new CommonLib.Model.Mail();
			string userEmail = "";
			string newPwd = "";
			try
			{
				mail.MailUrl = mailStr[0];
				mail.MailAPIPass = mailStr[1];
				userEmail = mailStr[2];
				newPwd = mailStr[3];
			}
			catch
			{
				returnModel.ReturnState = false;
				returnModel.BackInfo = ErrorCode.Mail_MailPassNotEn;
				return returnModel;
			}
			returnModel.ReturnState = true;
			returnModel.BackInfo = Core.Mail.Manage.ChangeUserPass(mail, userEmail, newPwd);
			return returnModel;
		}

		/// <summary>
		/// Expects [MailUrl, MailAPIPass, user email, size, state].
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ReturnModel ChaSizeState(string[] mailStr)
		{
			ReturnModel returnModel = new ReturnModel();
			CommonLib.Model.Mail mail = new CommonLib.Model.Mail();
			string userEmail = "";
			int mailSize = 0;
			bool mailState = false;
			try
			{
				mail.MailUrl = mailStr[0];
				mail.MailAPIPass = mailStr[1];
				userEmail = mailStr[2];
				// A size that is not an integer becomes 0, and a state that is not a boolean
				// becomes false, before both are sent to the server.
				mailSize = ToObj.GetInt32(mailStr[3], 0);
				mailState = ToObj.Getbool(mailStr[4], false);
			}
			catch
			{
				returnModel.ReturnState = false;
				returnModel.BackInfo = ErrorCode.Mail_MailPassNotEn;
				return returnModel;
			}
			returnModel.ReturnState = true;
			returnModel.BackInfo = Core.Mail.Manage.ChaSizeState(mail, userEmail, mailSize, mailState);
			return returnModel;
		}

		/// <summary>
		/// Expects [MailUrl, MailAPIPass, user email].
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ReturnModel GetUserSize(string[] mailStr)
		{
			ReturnModel returnModel = new ReturnModel();
			CommonLib.Model.Mail mail = new CommonLib.Model.Mail();
			string userEmail = "";
			try
			{
				mail.MailUrl = mailStr[0];
				mail.MailAPIPass = mailStr[1];
				userEmail = mailStr[2];
			}
			catch
			{
				returnModel.ReturnState = false;
				returnModel.BackInfo = ErrorCode.Mail_MailPassNotEn;
				return returnModel;
			}
			returnModel.ReturnState = true;
			returnModel.BackInfo = Core.Mail.Manage.GetUserSize(mail, userEmail);
			return returnModel;
		}

		/// <summary>
		/// Expects [MailUrl, MailAPIPass, user email].
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ReturnModel GetUserState(string[] mailStr)
		{
			ReturnModel returnModel = new ReturnModel();
			CommonLib.Model.Mail mail = new CommonLib.Model.Mail();
			string userEmail = "";
			try
			{
				mail.MailUrl = mailStr[0];
				mail.MailAPIPass = mailStr[1];
				userEmail = mailStr[2];
			}
			catch
			{
				returnModel.ReturnState = false;
				returnModel.BackInfo = ErrorCode.Mail_MailPassNotEn;
				return returnModel;
			}
			returnModel.ReturnState = true;
			returnModel.BackInfo = Core.Mail.Manage.GetUserState(mail, userEmail);
			return returnModel;
		}

		/// <summary>
		/// Expects [MailUrl, MailAPIPass, user email, password, max size]; a max size that is not
		/// an integer becomes 0.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ReturnModel AddMailUser(string[] mailStr)
		{
			ReturnModel returnModel = new ReturnModel();
			CommonLib.Model.Mail mail = new CommonLib.Model.Mail();
			string userEmail = "";
			string pwd = "";
			int maxSize = 0;
			try
			{
				mail.MailUrl = mailStr[0];
				mail.MailAPIPass = mailStr[1];
				userEmail = mailStr[2];
				pwd = mailStr[3];
				maxSize = ToObj.GetInt32(mailStr[4], 0);
			}
			catch
			{
				returnModel.ReturnState = false;
				returnModel.BackInfo = ErrorCode.Mail_MailPassNotEn;
				return returnModel;
			}
			returnModel.ReturnState = true;
			returnModel.BackInfo = Core.Mail.Manage.AddMailUser(mail, userEmail, pwd, maxSize);
			return returnModel;
		}
	}
}
