/*
 * Lets other parts of the program steer the firmware update control without holding a reference to
 * it: each method sends one message type through the default messenger and returns this for
 * chaining. Most methods carry no data and come in Show/Hide or Enable/Disable pairs, so the
 * recipient tells them apart by type alone. Only the connection-settings, version and new-version
 * methods carry values. Because each call sends immediately, a chain such as
 * HideKernel().ShowFSF() reaches recipients in the order written, and a message sent before any
 * recipient registers for its type reaches no one.
 */
using GalaSoft.MvvmLight.Messaging;
using MotorControl.Core.MvvmMessages.Tabs;

namespace MotorControl.Infrastructure.MvvmMessenger.SendTo.Tabs
{
    public class FirmwareUpdateMessages : MessageTo
    {
        /// <summary>
        /// All six settings are sent as strings exactly as passed, with no parsing or range check
        /// here, so any conversion of baud rate, parity or unit identifier is left to the
        /// recipient.
        /// </summary>
        public FirmwareUpdateMessages ApplyFWConnectionSettings(string ip, string comPort, string baudRate, string parity, string stopbits, string unitIdentifier)
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_ApplyFWConnectionSettings()
            {
                Ip = ip,
                ComPort = comPort,
                BaudRate = baudRate,
                Parity = parity,
                StopBits = stopbits,
                UnitIdentifier = unitIdentifier
            });
            return this;
        }

        /// <summary>
        /// Same fields as ApplyFWConnectionSettings, except that a unit identifier range given by
        /// start and stop strings replaces the single identifier; this code does not check that the
        /// range is ordered or valid.
        /// </summary>
        public FirmwareUpdateMessages ApplyFWMultiConnectionSettings(string ip, string comPort, string baudRate, string parity, string stopbits, string unitIdentifierStart, string unitIdentifierStop)
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_ApplyFWMultiConnectionSettings()
            {
                Ip = ip,
                ComPort = comPort,
                BaudRate = baudRate,
                Parity = parity,
                StopBits = stopbits,
                UnitIdentifierStart = unitIdentifierStart,
                UnitIdentifierStop = unitIdentifierStop
            });
            return this;
        }

        /// <summary>
        /// Carries no data; closing any connection is left to whichever recipient handles this
        /// message type.
        /// </summary>
        public FirmwareUpdateMessages Disconnect()
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_Disconnect());
            return this;
        }

        /// <summary>
        /// Each Hide/Show pair below sends two distinct empty message types rather than one message
        /// with a flag, so a recipient must register for both to follow visibility in both
        /// directions.
        /// </summary>
        public FirmwareUpdateMessages HideKernel()
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_HideKernel());
            return this;
        }

        public FirmwareUpdateMessages ShowKernel()
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_ShowKernel());
            return this;
        }

        public FirmwareUpdateMessages HideFSF()
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_HideFSF());
            return this;
        }

        public FirmwareUpdateMessages ShowFSF()
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_ShowFSF());
            return this;
        }

        /// <summary>
        /// The message type names use Inv while the method names use INV; the pairing is fixed only
        /// here, so renaming either side must keep them matched.
        /// </summary>
        public FirmwareUpdateMessages HideINV()
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_HideInv());
            return this;
        }

        public FirmwareUpdateMessages ShowINV()
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_ShowInv());
            return this;
        }

        public FirmwareUpdateMessages HideCIM()
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_HideCIM());
            return this;
        }

        public FirmwareUpdateMessages ShowCIM()
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_ShowCIM());
            return this;
        }

        /// <summary>
        /// The Inf variants have their own message types, separate from the AFE, INV and CIM ones
        /// above, so calling HideCIM does not also send HideCIMInf; each must be called on its own.
        /// </summary>
        public FirmwareUpdateMessages HideAFEInf()
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_HideAFEInf());
            return this;
        }

        public FirmwareUpdateMessages ShowAFEInf()
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_ShowAFEInf());
            return this;
        }

        public FirmwareUpdateMessages HideINVInf()
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_HideINVInf());
            return this;
        }

        public FirmwareUpdateMessages ShowINVInf()
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_ShowINVInf());
            return this;
        }

        public FirmwareUpdateMessages HideCIMInf()
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_HideCIMInf());
            return this;
        }

        public FirmwareUpdateMessages ShowCIMInf()
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_ShowCIMInf());
            return this;
        }

        /// <summary>
        /// HideCheckBox and ShowCheckBox follow the same pattern; which check box they affect is
        /// decided by the recipient, not here.
        /// </summary>
        public FirmwareUpdateMessages HideCheckBox()
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_HideCheckBox());
            return this;
        }

        public FirmwareUpdateMessages ShowCheckBox()
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_ShowCheckBox());
            return this;
        }

        /// <summary>
        /// HideX and ShowX send their own message types, and nothing in this class ties them to any
        /// other pair.
        /// </summary>
        public FirmwareUpdateMessages HideX()
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_HideX());
            return this;
        }

        public FirmwareUpdateMessages ShowX()
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_ShowX());
            return this;
        }

        /// <summary>
        /// TCP and RTU visibility are independent messages, so showing one does not hide the other;
        /// a caller switching between them sends both, for example HideTCP().ShowRTU().
        /// </summary>
        public FirmwareUpdateMessages HideTCP()
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_HideTCP());
            return this;
        }

        public FirmwareUpdateMessages ShowTCP()
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_ShowTCP());
            return this;
        }

        public FirmwareUpdateMessages HideRTU()
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_HideRTU());
            return this;
        }

        public FirmwareUpdateMessages ShowRTU()
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_ShowRTU());
            return this;
        }

        /// <summary>
        /// This class sends ShowStartStopSpeed but has no matching hide method, so hiding that
        /// element cannot be requested through it.
        /// </summary>
        public FirmwareUpdateMessages ShowStartStopSpeed()
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_ShowStartStopSpeed());
            return this;
        }

        public FirmwareUpdateMessages HideLog()
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_HideLog());
            return this;
        }

        public FirmwareUpdateMessages ShowLog()
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_ShowLog());
            return this;
        }

        /// <summary>
        /// RevertCheck carries no data, so the state it reverts to is known only to the recipient.
        /// </summary>
        public FirmwareUpdateMessages RevertCheck()
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_RevertCheck());
            return this;
        }

        /// <summary>
        /// HideVersions sends no values, whereas ShowVersions below delivers every version field in
        /// one message.
        /// </summary>
        public FirmwareUpdateMessages HideVersions()
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_HideVersions());
            return this;
        }

        /// <summary>
        /// All seven strings and both flags go out in a single message, so the recipient gets them
        /// together rather than field by field; null strings are passed on unchanged.
        /// </summary>
        public FirmwareUpdateMessages ShowVersions(string cIMVersion, string iNVVersion, string aFEVersion, string motorModel, string motorType, string fSFRev, string serialNumber, 
            bool gen4Firmware, bool afeFirmware)
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_ShowVersions()
            {
                CIMVersion = cIMVersion,
                INVVersion = iNVVersion,
                AFEVersion = aFEVersion,
                MotorModel = motorModel,
                MotorType = motorType,
                FSFRev = fSFRev,
                SerialNumber = serialNumber,
                Gen4Firmware = gen4Firmware,
                AFEFirmware = afeFirmware
            });
            return this;
        }

        /// <summary>
        /// This carries only the string, and visibility is a separate ShowNewCIMVersion or
        /// HideNewCIMVersion message, so updating the value and showing it take two calls, for
        /// example UpdateNewCIMVersion(v).ShowNewCIMVersion().
        /// </summary>
        public FirmwareUpdateMessages UpdateNewCIMVersion(string newCIMVersion)
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_UpdateNewCIMVersion()
            {
                NewCIMVersion = newCIMVersion
            });
            return this;
        }

        public FirmwareUpdateMessages ShowNewCIMVersion()
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_ShowNewCIMVersion());
            return this;
        }

        /// <summary>
        /// The same split applies to INV and AFE: the Update methods carry the string, and the Show
        /// and Hide methods carry nothing.
        /// </summary>
        public FirmwareUpdateMessages UpdateNewINVVersion(string newINVVersion)
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_UpdateNewINVVersion()
            {
                NewINVVersion = newINVVersion
            });
            return this;
        }

        public FirmwareUpdateMessages UpdateNewAFEVersion(string newAFEVersion)
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_UpdateNewAFEVersion()
            {
                NewAFEVersion = newAFEVersion
            });
            return this;
        }

        public FirmwareUpdateMessages ShowNewINVVersion()
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_ShowNewINVVersion());
            return this;
        }

        public FirmwareUpdateMessages ShowNewAFEVersion()
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_ShowNewAFEVersion());
            return this;
        }

        /// <summary>
        /// The Hide methods send no string, and since this class keeps no state they do not clear
        /// the value given to the matching Update method.
        /// </summary>
        public FirmwareUpdateMessages HideNewCIMVersion()
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_HideNewCIMVersion());
            return this;
        }

        public FirmwareUpdateMessages HideNewINVVersion()
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_HideNewINVVersion());
            return this;
        }

        public FirmwareUpdateMessages HideNewAFEVersion()
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_HideNewAFEVersion());
            return this;
        }

        /// <summary>
        /// HideGEN4Buttons and ShowGEN4Buttons control visibility only; enabling the internal GEN4
        /// buttons uses the separate message types further down.
        /// </summary>
        public FirmwareUpdateMessages HideGEN4Buttons()
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_HideGEN4Buttons());
            return this;
        }

        public FirmwareUpdateMessages ShowGEN4Buttons()
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_ShowGEN4Buttons());
            return this;
        }

        /// <summary>
        /// Configure connection has both a visibility pair and an enable pair, each with its own
        /// message type, so a caller sets visibility and enabled state with separate calls.
        /// </summary>
        public FirmwareUpdateMessages HideConfigureConnection()
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_HideConfigureConnection());
            return this;
        }

        public FirmwareUpdateMessages ShowConfigureConnection()
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_ShowConfigureConnection());
            return this;
        }

        public FirmwareUpdateMessages EnableConfigureConnection()
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_EnableConfigureConnection());
            return this;
        }

        public FirmwareUpdateMessages DisableConfigureConnection()
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_DisableConfigureConnection());
            return this;
        }

        /// <summary>
        /// Upload has only an enable pair here, with no Show or Hide method.
        /// </summary>
        public FirmwareUpdateMessages EnableUpload()
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_EnableUpload());
            return this;
        }

        public FirmwareUpdateMessages DisableUpload()
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_DisableUpload());
            return this;
        }

        /// <summary>
        /// These are independent of HideGEN4Buttons and ShowGEN4Buttons, so hiding the buttons
        /// sends no disable message and vice versa.
        /// </summary>
        public FirmwareUpdateMessages EnableGEN4InternalButtons()
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_EnableGEN4InternalButtons());
            return this;
        }

        public FirmwareUpdateMessages DisableGEN4InternalButtons()
        {
            Messenger.Default.Send(new MessageToFirmwareUpdateControl_DisableGEN4InternalButtons());
            return this;
        }
    }
}
