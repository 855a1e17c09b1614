using System.Collections.Generic;
using Xunit;
using VelraZo;

namespace CyleZo.Tests
{
    public class VelraZoTests
    {
        // CommandListSender.Send: with nothing (left) to send, SendEndedEvent is raised at once. The reply path
        // (MessageReceived) names BelviVo.Services, whose HandlerErrorFromController takes a WPF Control, so it can't run under Mono.
        [Fact]
        public void CommandListSenderEndsOnEmptyList()
        {
            var sender = new CommandListSender();
            bool ended = false;
            sender.SendEndedEvent += (o, e) => ended = true;
            sender.Send(new List<string>());
            Assert.True(ended);
        }
    }
}
