// Stand-in for the CoreBox V4 boxes on the USB bus, which this machine lacks: it finds the boxes named
// in the setting ZALMENIA_DEVICES and keeps what is sent to them instead of writing to hardware.
using System.Text.Json;
using Zalmenia.Equipment.Entity.Lib;

namespace Zalmenia.CoreBoxV4.USBDev.Lib
{
    public class UsbDevice
    {
        public string Id { get; set; }
        public string Type { get; set; } = "CoreBoxV4";
        public string Version { get; set; } = "1.0";
        /// <summary>The profile last sent, as JSON.</summary>
        public string Sent { get; private set; }
        public byte[] Firmware { get; private set; }

        public static List<UsbDevice> Find()
        {
            var ids = Environment.GetEnvironmentVariable("ZALMENIA_DEVICES") ?? "CoreBoxV4-1";
            return ids.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(id => new UsbDevice { Id = id }).ToList();
        }

        public void Send(T_ProfileInfoBase profile)
        {
            Sent = JsonSerializer.Serialize(profile, profile.GetType());
        }

        public void Upgrade(byte[] bin, string version)
        {
            Firmware = bin;
            Version = version;
        }

        public void Close()
        {
        }
    }
}
