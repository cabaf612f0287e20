/*
 * Base for the command classes. Its static constructor caches the shared client and registers two
 * listeners: one stores a pushed access token and one sets the new-message flag.
 */
using System;

namespace com.quaretra.superstar.client
{
	public abstract class ICommand
	{
		protected static Client client;

		protected ICommand()
		{
		}

		static Action<object[]> refreshAccessToken = paramz => Client.accessToken = (string)paramz[0];
		static Action<object[]> sendCardPackInPostBox = paramz => Client.IsNewMessage = true;

		static ICommand()
		{
			client = Client.instance;
			Client.registInvokeListener("refreshAccessToken", ICommand.refreshAccessToken);
			Client.registInvokeListener("sendCardPackInPostBox", ICommand.sendCardPackInPostBox);
		}
	}
}
