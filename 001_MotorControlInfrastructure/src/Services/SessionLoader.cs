/*
 * Restores the saved `AppState` from a JSON file in the working directory. The file name comes
 * from the `SessionFileName` configuration key. The read runs on a thread-pool task. A missing
 * file or an empty file both give a null result instead of an exception, so callers must handle
 * null as "no saved session".
 */
using MotorControl.Core.Interfaces;
using MotorControl.Core.Models;

using Microsoft.Extensions.Configuration;

using System;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace MotorControl.Infrastructure.Services
{
    public class SessionLoader : ISessionLoader
    {
        private readonly IConfiguration _configuration;
        public SessionLoader(IConfiguration configuration)
        {
            _configuration = configuration;
        }
        public Task<AppState> LoadFields()
        {
            // The body runs on the thread pool, so a missing configuration key or malformed JSON
            // surfaces as a faulted task, not as a throw from `LoadFields` itself.
            return Task.Run(async () =>
            {
                // This throws if the key is absent. Unlike a missing file, a missing key is
                // treated as an error.
                var fileName = _configuration["SessionFileName"] ?? throw new NullReferenceException("SessionFileName");
                var currentPath = Directory.GetCurrentDirectory();
                // The path is relative to the current working directory, not the executable's
                // folder, so changing the working directory changes which session is found.
                var filePath = Path.Combine(currentPath, fileName);

                if (!File.Exists(filePath))
                {
                    return null;
                }

                // Reader
                using FileStream fileReader = File.OpenRead(filePath);

                // Handles empty file.
                if (fileReader.Length > 0)
                {
                    // A file whose JSON is the literal `null` also gives null here.
                    return await JsonSerializer.DeserializeAsync(fileReader, typeof(AppState)) as AppState;
                }
                else
                {
                    return null;
                }
            });


        }
    }
}
