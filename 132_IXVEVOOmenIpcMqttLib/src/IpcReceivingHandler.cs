/*
 * Listens on a named pipe, decrypts each incoming payload and passes it to the caller's callback
 * once a sanitizer accepts it. Text that names the request field goes to the request sanitizer.
 * Other text goes to the notification sanitizer, then to a plain-text password-change fallback.
 * Failures are logged, not thrown back to the pipe server.
 */
using IXVEVO.Omen.Cryptography;
using IXVEVO.Omen.IMqtt;
using IXVEVO.Omen.Ipc;
using IXVEVO.Omen.Mqtt;
using IXVEVO.Omen.IpcNamedPipe;
using System;

namespace IXVEVO.Omen.IpcMqttLib
{
	public class IpcReceivingHandler
	{
		private const string MQTT_REQUEST = "MqttProcessRequest";
		private readonly IIpcServer _server;
		private readonly Action<string> _logCallback;
		private readonly Action<IMessage> _onReceivedCallback;
		private readonly ISanitization _notificationSanitizer;
		private readonly ISanitization _requestSanitizer;

		public IpcReceivingHandler(IpcPipeName ipcPipeName, Action<IMessage> onReceivedCallback, Action<string> logCallback)
		{
			_logCallback = logCallback;
			_onReceivedCallback = onReceivedCallback;

			// The pipe name is the enum member's name under the LOCAL\ prefix, so ClientOGH gives
			// LOCAL\ClientOGH.
			_server = new IpcNamedPipeServer(string.Format(@"LOCAL\{0}", ipcPipeName), ReceiveMessage, _logCallback, false, 3, 10);
			_notificationSanitizer = new NotificationSanitization(_logCallback);
			_requestSanitizer = new InterProcessRequestSanitization(_logCallback);

			// Started last so that a message arriving at once finds both sanitizers already
			// assigned.
			_server.Start();
		}

		private string DecryptMessage(object message)
		{
			try
			{
				return CryptUtility.Decrypt(message.ToString());
			}
			catch (Exception e)
			{
				Log($"Exception while decrypting received mqtt message: {e}");
				return null;
			}
		}

		private void ReceiveMessage(object message)
		{
			try
			{
				var decryptedMessage = DecryptMessage(message);
				if (decryptedMessage != null)
				{
					try
					{
						// This is a raw substring test, so any text naming this field is treated
						// as a request, and a rejected request gets no fallback.
						if (decryptedMessage.Contains(MQTT_REQUEST))
						{
							InvokeMessage(_requestSanitizer.SanitizeMessage(decryptedMessage));
						}
						else if (!InvokeMessage(_notificationSanitizer.SanitizeMessage(decryptedMessage)))
						{
							// Reached only when notification sanitization returned null; the
							// message is then wrapped in a BaseNotification carrying that text.
							if (decryptedMessage.Contains("Password Changed"))
							{
								Log("IPC Message received is of Password Changed value");
								BaseNotification baseObj = new BaseNotification(null, null, null, "Password Changed", null, null, null, null, false);
								InvokeMessage(baseObj);
							}
							else
							{
								Log($"Error: IPC Message received is not of valid value, cannot send to callback");
							}

						}
					}
					catch (Exception e)
					{
						Log($"Exception in MQTT Sanitization with: {e} for message: {decryptedMessage}");

					}
				}

			}
			catch (Exception e)
			{
				Log($"Exception in MQTT Receiving with: {e}");
			}
		}

		/// <summary>
		/// Returns whether the callback ran, which lets the caller chain fallbacks on a null
		/// result.
		/// </summary>
		private bool InvokeMessage(IMessage message)
		{
			if (message != null)
			{
				_onReceivedCallback(message);
				return true;
			}
			return false;
		}

		private void Log(string msg)
		{
			_logCallback(msg);
		}
	}
}
