// Stand-in for the phone library (QC.QMSLPhone), a plain stand-in for the device. The phone's
// file system is the folder named by the environment variable PHONE_EFS, and the phone counts as
// attached while that folder exists. Its port is AttachedPort; port 65535 asks to find the phone.
// It is booted in FFBM (mode 1).
using System;
using System.IO;

namespace QC.QMSLPhone
{
    public class Phone
    {
        public const uint AttachedPort = 1;
        private uint comPort;

        static string Efs
        {
            get { return Environment.GetEnvironmentVariable("PHONE_EFS"); }
        }

        public void ConnectToServer(int port, uint timeout)
        {
            comPort = 0;
            if (Directory.Exists(Efs) && (port == 65535 || port == AttachedPort))
                comPort = AttachedPort;
        }

        public uint GetPhoneComPort()
        {
            return comPort;
        }

        public bool IsPhoneConnected()
        {
            return comPort != 0 && Directory.Exists(Efs);
        }

        public void DisconnectToServer()
        {
            comPort = 0;
        }

        public void FFBM_GET_MODE(ref ushort errorCode, ref byte phoneMode, ref byte phoneFeature, ref byte modeSwitchStatus, ref byte atbCmd)
        {
            errorCode = 0;
            phoneMode = 1;
        }

        public void EFSWriteFile(string localFile, string remoteFile)
        {
            File.Copy(localFile, OnPhone(remoteFile), true);
        }

        public void EFSReadFile(string localFile, string remoteFile)
        {
            File.Copy(OnPhone(remoteFile), localFile, true);
        }

        public void EFS_SyncWithWait(int timeout) { }

        string OnPhone(string remoteFile)
        {
            if (!IsPhoneConnected())
                throw new IOException("Phone not connected");
            return Path.Combine(Efs, remoteFile.TrimStart('/'));
        }
    }
}
