/*
 * Two plain records. Authentication holds a user object ID, an auth provider and a user ID;
 * AuthenticationChannel holds an access token and an existence flag.
 */
using System.Xml.Serialization;
using Newtonsoft.Json.Linq;

namespace com.quaretra.superstar.client.model.account
{
	using AuthProvider = com.quaretra.superstar.client.model.type.AuthProvider;

	public class Authentication
	{
		public long			userObjectID;
		public AuthProvider	provider;
		public string		userID;
	}

	public class AuthenticationChannel
	{
		public string	accessToken;
		public bool		isExist;
	}
}
