/*
 * Sets up the engineer GUI: the constructor hooks global exception logging, builds a generic host
 * whose container supplies the main window, tabs, session save/load, ModBus access and a
 * motor-state logger, and registers global AgileMapper configurations. OnStartup uses a named
 * mutex to keep to one running instance, then starts the host, resolves the app logger and shows
 * the main window maximized. OnExit stops and disposes the host. The three exception handlers
 * share LogExceptionMessages, which writes through the logger resolved at startup.
 */
namespace MotorControl.Engineer
{
    using MotorControl.Commons;
    using MotorControl.Commons.Views;
    using MotorControl.Commons.Views.Tabs;
    using MotorControl.Core.Interfaces;
    using MotorControl.Core.Interfaces.ModBus;
    using MotorControl.Core.Mappers;
    using MotorControl.Infrastructure.ModBus;
    using MotorControl.Infrastructure.Services;
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.Extensions.Hosting;
    using Microsoft.Extensions.Logging;
    using System;
    using System.Threading;
    using System.Windows;
    using System.Windows.Threading;
    using AgileObjects.AgileMapper;
    using Serilog;
    using Serilog.Events;
    using Serilog.Sinks.File;
    using Serilog.Sinks.Map;
    using MotorControl.Commons.ViewModels;
    using System.Threading.Tasks;
    using ILogger = Microsoft.Extensions.Logging.ILogger;

    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App
    {
        /// <summary>
        /// Static so the named mutex stays referenced, and so held, for the life of the process.
        /// </summary>
        private static Mutex _mutex;
        private readonly IHost _host;
        private ILogger _appLogger;

        public App()
        {
            // Handlers are attached before the host is built, so failures during construction also
            // reach them.
            this.SetGlobalExceptionHandler();
            _host = Host.CreateDefaultBuilder()
                .ConfigureServices((hostContext, services) =>
                {
                    // Singleton, so the window resolved in OnStartup is the only MainWindow
                    // instance in the container.
                    services.AddSingleton<MainWindow>();

                    services.AddTransient<TabsControl, EngineerTabsControl>();

                    // Factory registration: each resolution of Serilog.ILogger builds a fresh
                    // logger with its own sinks.
                    services.AddTransient(x => this.CreateMotorStateLogger());

                    services.AddTransient<ISessionSaver, SessionSaver>();
                    services.AddTransient<ISessionLoader, SessionLoader>();
                    services.AddTransient<IModBusWrapper, ModBusWrapper>();

                    services.AddTransient<MainWindowViewModel>();
                })
                .Build();

            // Static, process-wide configuration; it applies to every Mapper call, not only to
            // services from this host.
            Mapper.WhenMapping.UseConfigurations.From<MapperModbusRegistersConfiguration>();
            Mapper.WhenMapping.UseConfigurations.From<MapperModbusRegistersConfigurationER>();
        }

        protected override async void OnStartup(StartupEventArgs e)
        {
            // The creator takes initial ownership; a second process opening the same name gets
            // aIsNewInstance false.
            _mutex = new Mutex(true, "MotorControl", out bool aIsNewInstance);

            if (!aIsNewInstance)
            {
                MessageBox.Show("Only One Instance of the Motor Control GUI can run at a time.\n\nPlease close all other instances to open the Application.");
                Current.Shutdown();
                // Shutdown does not leave this method, so the return stops the host from starting
                // in the refused instance.
                return;
            }

            try
            {
                await _host.StartAsync();

                // Shares the built service provider with ServiceCollectionKeeper before any window
                // is created.
                ServiceCollectionKeeper.Inititalize(_host.Services);

                _appLogger = _host.Services.GetRequiredService<ILogger<App>>();

                var mainWindow = _host.Services.GetRequiredService<MainWindow>();
                mainWindow.Show();
                base.OnStartup(e);
                Current.MainWindow.WindowState = WindowState.Maximized;
            }
            catch (Exception ex)
            {
                // The null-conditional is needed because failures before the logger is resolved
                // leave _appLogger null.
                _appLogger?.LogError(ex, "Application startup failed.");
                MessageBox.Show("The Motor Control GUI failed to start.\n\n" + ex.Message);
                // Exit code -1000 marks a failed startup, as distinct from the normal exit code 0.
                Current.Shutdown(-1000);
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            using (_host)
            {
                // Running StopAsync on the thread pool keeps its continuations off the UI thread
                // while this thread blocks waiting for them.
                Task.Run(() => _host.StopAsync()).GetAwaiter().GetResult();
            }

            base.OnExit(e);
        }

        /// <summary>
        /// Catch the unhandled exception and log it.
        /// </summary>
        private void SetGlobalExceptionHandler()
        {
            Dispatcher.UnhandledException += Dispatcher_UnhandledException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
        }

        private void TaskScheduler_UnobservedTaskException(object sender, System.Threading.Tasks.UnobservedTaskExceptionEventArgs e)
        {
            this.LogExceptionMessages(e.Exception);
            // Marks the exception observed so the runtime's unobserved-task escalation is not
            // applied.
            e.SetObserved();
        }


        /// <summary>
        /// Logs the unhandled dispatcher exceptions.
        /// </summary>
        private void Dispatcher_UnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            this.LogExceptionMessages(e.Exception);
            // Setting Handled keeps the application running after an exception on the UI thread.
            e.Handled = true;
        }

        /// <summary>
        /// Logs the unhandled domain exceptions.
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject is typed object, so it is cast first; this handler only logs and
            // cannot stop the process from terminating.
            var ex = (Exception)e.ExceptionObject;
            this.LogExceptionMessages(ex);
        }

        private Serilog.ILogger CreateAppLogger()
        {
            return new LoggerConfiguration()
                .WriteTo.Logger(config =>
                    config.WriteTo.File("App.log", LogEventLevel.Verbose, "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message:lj}{NewLine}{Exception}",
                        retainedFileCountLimit: 31,
                        fileSizeLimitBytes: 1024 * 1024 * 1024
                    ))
                .CreateLogger();
        }

        private Serilog.ILogger CreateMotorStateLogger()
        {
            // Routes each event by its Prefix property to a file named by that value, or
            // Reserve.csv when absent; at most two mapped file sinks stay open at once.
            return new LoggerConfiguration()
                .WriteTo.Map("Prefix", "Reserve.csv", (prefix, config) =>
                {
                    config.File($"{prefix}", LogEventLevel.Verbose, "{Message}{NewLine}",
                        retainedFileCountLimit: 31,
                        fileSizeLimitBytes: 1024 * 1024 * 1024
                    );
                }, sinkMapCountLimit: 2)
                .CreateLogger();
        }

        /// <summary>
        /// Logs every message from the outermost exception inward, then only the innermost stack
        /// trace; for A wrapping B it writes A.Message, B.Message, B.StackTrace.
        /// </summary>
        private void LogExceptionMessages(Exception ex)
        {
            Exception tempEx = ex;
            while (true)
            {
                _appLogger.LogError(tempEx.Message);
                if (tempEx.InnerException != null)
                {
                    tempEx = tempEx.InnerException;
                }
                else
                {
                    _appLogger.LogError(tempEx.StackTrace);
                    break;
                }
            }
        }
    }
}
