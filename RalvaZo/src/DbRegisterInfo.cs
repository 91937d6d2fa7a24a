/*
 * Holds a person's registration details (ident number, names, date of birth, email, language)
 * together with credentials. Credentials come from a wrapped IDbAuthenticateInfo, read again on
 * each access, and fall back to values stored by the nine-argument constructor. With the
 * IDbAuthenticateInfo constructors the stored fields stay null, so a null AuthInfo or a null
 * property on it yields null.
 */
using System ;
using RalvaZo . Models . Cryptor ;
using RalvaZo . Models . Interface ;

namespace RalvaZo . Models . Data
{
	public class DbRegisterInfo : IDbRegisterInfo , IDbAuthenticateInfo
	{
		private readonly IDbAuthenticateInfo AuthInfo ;

		public string IdentNumber { get ; }
		public string Forenames { get ; }
		public string Surname { get ; }
		public DateTime DateOfBirth { get ; }
		public string Email { get ; }
		public string Language { get ; }

		string username ;
		string password ;
		string deviceUniqueId ;

		public string Username => AuthInfo ? . Username ?? username ;
		public string Password => AuthInfo ? . Password ?? password ;
		public string DeviceUniqueId => AuthInfo ? . DeviceUniqueId ?? deviceUniqueId ;

		public DbRegisterInfo ( string identNumber , string forenames , string surname , DateTime dateOfBirth , string email , string language , string username , string password , string deviceUniqueId )
		{
			IdentNumber = identNumber ;
			Forenames = forenames ;
			Surname = surname ;
			DateOfBirth = dateOfBirth ;
			Email = email ;
			Language = language ;
			this . username = username ;
			this . password = password ;
			this . deviceUniqueId = deviceUniqueId ;
		}

		public DbRegisterInfo ( string identNumber , string forenames , string surname , DateTime dateOfBirth , string email , string language , IDbAuthenticateInfo authInfo )
		{
			IdentNumber = identNumber ;
			Forenames = forenames ;
			Surname = surname ;
			DateOfBirth = dateOfBirth ;
			Email = email ;
			Language = language ;
			AuthInfo = authInfo ;
		}

		/// <summary>
		/// Copies the registration fields from regInfo, but takes credentials only from authInfo,
		/// not from regInfo.
		/// </summary>
		public DbRegisterInfo ( IDbRegisterInfo regInfo , IDbAuthenticateInfo authInfo )
			: this ( regInfo . IdentNumber , regInfo . Forenames , regInfo . Surname , regInfo . DateOfBirth , regInfo . Email , regInfo . Language , authInfo )
		{
		}
	}
}
