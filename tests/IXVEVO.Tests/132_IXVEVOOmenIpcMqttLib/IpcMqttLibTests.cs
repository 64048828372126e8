using System;
using System.Collections.Concurrent;
using IXVEVO.Omen.Cryptography;
using IXVEVO.Omen.IMqtt;
using IXVEVO.Omen.IpcMqttLib;
using IXVEVO.Omen.IpcNamedPipe;
using IXVEVO.Omen.Mqtt;
using IXVEVO.Omen.Mqtt.Ipc;
using IXVEVO.Tests.Cryptography;
using IXVEVO.Tests.IpcNamedPipe;
using Newtonsoft.Json;
using Xunit;

namespace IXVEVO.Tests.IpcMqttLib
{
    public class IpcMqttLibTests
    {
        private static string FriendNotificationJson(string subCategory)
        {
            var props = new AdditionalProperties("u-2", "ONLINE", "Gamer", "avatar", "FRIEND");
            var notification = new FriendSocialNotification("n-1", "u-1", OriginatedBy.SERVER, Category.FRIEND_SOCIAL, subCategory,
                new SocialNotificationRequester("u-2", props), "1700000000", "1800000000", true, props, "PUBLIC",
                new SocialNotificationReceiver("u-1", props), null);
            return JsonConvert.SerializeObject(notification);
        }

        [Fact]
        public void NotificationSanitizerTurnsAllowedFriendNotificationIntoItsType()
        {
            var sanitizer = new NotificationSanitization(_ => { });

            var message = sanitizer.SanitizeMessage(FriendNotificationJson(FriendSocialSubCategory.RECEIVED));

            var friend = Assert.IsType<FriendSocialNotification>(message);
            Assert.Equal("n-1", friend.NotificationId);
            Assert.Equal("u-2", friend.Requester.UserId);
            Assert.Equal("Gamer", friend.AdditionalProps.GamerHandle);
        }

        [Fact]
        public void NotificationSanitizerRejectsUnknownCategoryAndSubcategory()
        {
            var log = new ConcurrentQueue<string>();
            var sanitizer = new NotificationSanitization(log.Enqueue);
            var unknownCategory = FriendNotificationJson(FriendSocialSubCategory.RECEIVED).Replace("FRIEND_SOCIAL", "SOMETHING_ELSE");

            Assert.Null(sanitizer.SanitizeMessage(unknownCategory));
            Assert.Null(sanitizer.SanitizeMessage(FriendNotificationJson("NOT_A_SUBCATEGORY")));
            Assert.Null(sanitizer.SanitizeMessage("not json"));
            Assert.Equal(3, log.Count);
        }

        [Fact]
        public void RequestSanitizerAcceptsOnlyTheTwoProcessRequests()
        {
            var sanitizer = new InterProcessRequestSanitization(_ => { });

            var restart = sanitizer.SanitizeMessage(JsonConvert.SerializeObject(new InterProcessRequest(MQTT_PROCESS_REQUEST.RESTART_MQTT)));
            Assert.Equal("RESTART_ME", Assert.IsType<InterProcessRequest>(restart).MqttProcessRequest);
            Assert.NotNull(sanitizer.SanitizeMessage("{\"MqttProcessRequest\":\"LAUNCH_COMPLETE\"}"));
            Assert.Null(sanitizer.SanitizeMessage("{\"MqttProcessRequest\":\"RESTART_MQTT\"}"));
        }

        [WindowsOnlyFact] // reaches the Windows Runtime crypto of 050
        public void ReceivingHandlerDropsMessageThatIsNotEncrypted()
        {
            var delivered = new BlockingCollection<IMessage>();
            var log = new BlockingCollection<string>();
            // The handler starts its pipe server in the constructor (see OffTestContext).
            IpcNamedPipeTests.OffTestContext(() => new IpcReceivingHandler(IpcPipeName.ClientTest, delivered.Add, log.Add));

            var client = new IpcNamedPipeClient(@"LOCAL\ClientTest", 5000, _ => { });
            client.SendMsg("{\"MqttProcessRequest\":\"RESTART_ME\"}", 5000);

            // The pipe layer may log too (on Linux WaitForPipeDrain is not supported); look for the
            // handler's own line.
            string line;
            do
            {
                Assert.True(log.TryTake(out line, 5000));
            } while (!line.StartsWith("Exception while decrypting received mqtt message"));
            Assert.False(delivered.TryTake(out _, 500));
        }

        [WindowsOnlyFact]
        public void SendingHandlerSendsEncryptedSubscribeRequest()
        {
            var received = new BlockingCollection<string>();
            var server = new IpcNamedPipeServer(@"LOCAL\ServerOGH", msg => received.Add(msg.ToString()), _ => { });
            using (server)
            {
                IpcNamedPipeTests.OffTestContext(server.Start);
                var sender = new IpcSendingHandler(IpcMqttServerPipeName.ServerOGH, _ => { }, 5000);

                Assert.True(sender.SubscribeToTopic("omen/user/1"));

                Assert.True(received.TryTake(out var cipher, 5000));
                var request = JsonConvert.DeserializeObject<SubRequest>(CryptUtility.Decrypt(cipher));
                Assert.Equal("SUBSCRIBE", request.Type);
                Assert.Equal("omen/user/1", request.Topic);
            }
        }

        [WindowsOnlyFact]
        public void ReceivingHandlerDeliversSanitizedEncryptedRequest()
        {
            var delivered = new BlockingCollection<IMessage>();
            IpcNamedPipeTests.OffTestContext(() => new IpcReceivingHandler(IpcPipeName.ClientOasis, delivered.Add, _ => { }));

            var client = new IpcNamedPipeClient(@"LOCAL\ClientOasis", 5000, _ => { });
            Assert.True(client.SendMsg(CryptUtility.Encrypt("{\"MqttProcessRequest\":\"LAUNCH_COMPLETE\"}"), 5000));

            Assert.True(delivered.TryTake(out var message, 5000));
            Assert.Equal("LAUNCH_COMPLETE", Assert.IsType<InterProcessRequest>(message).MqttProcessRequest);
        }
    }
}
