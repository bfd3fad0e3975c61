/*
 * Saves one changed UI field into the JSON session file that `SessionLoader` reads. Each call to
 * `SaveFieldValue` starts a background read-modify-write. It reads the whole `AppState`, sets the
 * one property whose name matches the field, truncates the file and writes the full state back. A
 * static semaphore runs these cycles one at a time across all instances. A static flag, on by
 * default, drops every save until it is cleared.
 */
using MotorControl.Core.Interfaces;
using MotorControl.Core.Models;

using Microsoft.Extensions.Configuration;

using System;
using System.IO;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace MotorControl.Infrastructure.Services
{
    public class SessionSaver : ISessionSaver
    {
        private readonly IConfiguration _configuration;
        public SessionSaver(IConfiguration configuration)
        {
            _configuration = configuration;
        }
        /// <summary>
        /// Shared by all instances and `true` from the start, so nothing is written until some code
        /// sets it to `false`. Field changes made while it is `true` are never queued for later.
        /// </summary>
        public static bool FieldChangesBlockedSaveToFile { get; set; } = true;
        /// <summary>
        /// Static with a count of 1, so saves from any `SessionSaver` run one after another.
        /// Without it, two overlapping saves A and B could both read the old state, and B's write
        /// would drop A's field.
        /// </summary>
        private static readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);
        public void SaveFieldValue(ViewField field)
        {
            if (FieldChangesBlockedSaveToFile)
            {
                return;
            }
            // The task is discarded. Exceptions thrown inside it, such as a null field, a missing
            // key or an unknown property, fault only that task, and `SaveFieldValue` has already
            // returned.
            _ = Task.Run(async () =>
              {
                  if (field == null)
                  {
                      throw new ArgumentNullException(nameof(field));
                  }

                  var fileName = _configuration["SessionFileName"] ?? throw new NullReferenceException("SessionFileName");
                  var currentPath = Directory.GetCurrentDirectory();
                  var filePath = Path.Combine(currentPath, fileName);

                  await _semaphore.WaitAsync();
                  try
                  {
                      // Reader
                      using var fileWriter = File.Open(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite);
                      // Files of one byte or less count as empty and start from a new `AppState`.
                      // The loader only treats zero bytes as empty. The property lookup is by
                      // exact name, and `SetValue` needs `field.Value` to match the property's
                      // type.
                      AppState state;

                      // Handles empty file.
                      state = fileWriter.Length > 1 ? await JsonSerializer.DeserializeAsync(fileWriter, typeof(AppState)) as AppState : new AppState();
                      
                      // Updates a selected field's value.
                      // Field name corresponds with property name.
                      var targetField = state.GetType().GetProperty(field.Name) ?? throw new NullReferenceException("targetField");
                      // Reading moved the stream to the end. Truncating to zero also moves the
                      // position back to the start, so the new JSON replaces the old content
                      // instead of being appended after it.
                      targetField.SetValue(state, field.Value);

                      // Clears out file
                      fileWriter.SetLength(0);

                      // Re-writes json file with fresh data.
                      await JsonSerializer.SerializeAsync(fileWriter, state);
                  }
                  finally
                  {
                      // Released in `finally`, so a failed read, lookup or write does not block
                      // every later save.
                      _semaphore.Release();
                  }


              });
        }
    }
}
