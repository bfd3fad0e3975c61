using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Microsoft.Extensions.Configuration;
using MotorControl.Core.Enums;
using MotorControl.Core.Models;
using MotorControl.Infrastructure.Services;
using Xunit;

namespace MotorControl.Tests.Infrastructure
{
    public class SessionFileTests : IDisposable
    {
        private readonly string _file = Path.Combine(Path.GetTempPath(), $"session-{Guid.NewGuid()}.json");

        [Fact]
        public void SavedFieldsAreLoadedBackFromTheSessionFile()
        {
            var configuration = new ConfigurationBuilder()
                .AddInMemoryCollection(new Dictionary<string, string> { ["SessionFileName"] = _file })
                .Build();
            var loader = new SessionLoader(configuration);
            Assert.Null(loader.LoadFields().Result);

            // A field saved by an earlier session stays when another one is saved.
            File.WriteAllText(_file, "{\"Speed\":1200}");
            SessionSaver.FieldChangesBlockedSaveToFile = false;
            new SessionSaver(configuration).SaveFieldValue(new ViewField("Parameter1", RegisterIndex.CrcData2));

            // The saver writes in the background and drops its save if the file is open elsewhere,
            // so the file is opened only once it has grown; then loads are retried until it is closed.
            Assert.True(SpinWait.SpinUntil(() => new FileInfo(_file).Length > 20, 5000));
            AppState state = null;
            for (var i = 0; i < 50 && state == null; i++)
            {
                try { state = loader.LoadFields().Result; } catch (AggregateException) { Thread.Sleep(50); }
            }
            Assert.Equal(1200, state.Speed);
            Assert.Equal(RegisterIndex.CrcData2, state.Parameter1);
        }

        public void Dispose()
        {
            SessionSaver.FieldChangesBlockedSaveToFile = true;
            File.Delete(_file);
        }
    }
}
