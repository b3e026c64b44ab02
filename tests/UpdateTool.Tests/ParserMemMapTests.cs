/*
 * Writes small Intel HEX and S-record files to the temp folder, each holding a 12-byte firmware
 * image and a 24-byte tool-info structure, and checks that CHexParser and CS19Parser decode the
 * info and the blocks alike. Further tests pass in broken lines to see which exception each parser
 * throws, and use CMemMap directly: deleting a range, joining bytes written out of order, and
 * reading bootloader answers at an offset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ParserMemMap;
using Xunit;

namespace UpdateTool.Tests
{
    public class ParserMemMapTests
    {
        private static readonly byte[] Firmware = { 0x10, 0x11, 0x12, 0x13, 0x14, 0x15, 0x16, 0x17, 0x18, 0x19, 0x1A, 0x1B };

        // Key 83 00 02 06, version 2.7, data modulo 4, description "SCN-BWM55T" padded with NULs.
        private static readonly byte[] ToolInfo = new byte[] { 0x83, 0x00, 0x02, 0x06, 0x02, 0x07, 0x00, 0x04 }
            .Concat(Encoding.ASCII.GetBytes("SCN-BWM55T")).Concat(new byte[6]).ToArray();

        /// <summary>
        /// For ':' the bytes are length, address, type, data and a two's-complement checksum, so
        /// type 4 with 08 00 gives 02 00 00 04 08 00 F2. For 'S' the count covers address, data and
        /// checksum, and the checksum is the ones' complement of the sum. The address is the low
        /// addressBytes of BitConverter's output reversed, which is big-endian on a little-endian
        /// machine.
        /// </summary>
        private static string Record(string start, int type, uint address, int addressBytes, byte[] data)
        {
            List<byte> bytes = new List<byte>();
            if (start == ":")
            {
                bytes.Add((byte)data.Length);
                bytes.AddRange(BitConverter.GetBytes(address).Take(addressBytes).Reverse());
                bytes.Add((byte)type);
                bytes.AddRange(data);
                bytes.Add((byte)-bytes.Sum(b => b));
                return ":" + string.Concat(bytes.Select(b => b.ToString("X2")));
            }
            bytes.Add((byte)(addressBytes + data.Length + 1));
            bytes.AddRange(BitConverter.GetBytes(address).Take(addressBytes).Reverse());
            bytes.AddRange(data);
            bytes.Add((byte)~bytes.Sum(b => b));
            return "S" + type + string.Concat(bytes.Select(b => b.ToString("X2")));
        }

        private static string WriteFile(string extension, params string[] lines)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + extension);
            File.WriteAllLines(path, lines);
            return path;
        }

        /// <summary>
        /// The first type-4 record sets the upper address half to 0x0800, so both data records land
        /// at 0x08000000..0x0800000B. The second resets it to zero before the tool info at 0xF000.
        /// </summary>
        private static readonly string[] HexFile =
        {
            Record(":", 4, 0, 2, new byte[] { 0x08, 0x00 }),
            Record(":", 0, 0x0000, 2, Firmware.Take(8).ToArray()),
            Record(":", 0, 0x0008, 2, Firmware.Skip(8).ToArray()),
            Record(":", 4, 0, 2, new byte[] { 0x00, 0x00 }),
            Record(":", 0, 0xF000, 2, ToolInfo),
            ":00000001FF"
        };

        /// <summary>
        /// S3 records carry 4-byte addresses and put the firmware at 0x08000000 directly, and S1
        /// uses a 2-byte address for the tool info.
        /// </summary>
        private static readonly string[] S19File =
        {
            Record("S", 0, 0, 2, Encoding.ASCII.GetBytes("HDR")),
            Record("S", 3, 0x08000000, 4, Firmware.Take(8).ToArray()),
            Record("S", 3, 0x08000008, 4, Firmware.Skip(8).ToArray()),
            Record("S", 1, 0xF000, 2, ToolInfo),
            Record("S", 7, 0, 4, new byte[0])
        };

        // As ProcessAppFile reads a firmware file and BSL_Download takes its blocks.
        private static void AssertFirmwareRead(CParser parser)
        {
            // The tool info is decoded from the block that starts here, and the bytes 02 07 give
            // appVersion 0x0207.
            parser.BSL_PCtoolInfoAddr = 0xF000;
            Assert.True(parser.DecodeInfoStructures());
            Assert.Equal(0x0207, parser.BSL_PCtoolInfo.appVersion);
            Assert.Equal(4, parser.BSL_PCtoolInfo.dataModulo);
            Assert.Equal("SCN-BWM55T", Encoding.Default.GetString(parser.BSL_PCtoolInfo.appDescription).Trim('\0'));
            Assert.Equal(new byte[] { 0x83, 0x00, 0x02, 0x06 }, parser.BSL_PCtoolInfo.HWSWkey);

            // The block at 0xF000 is expected first even though the firmware comes first in both
            // files. End is inclusive: 12 bytes end at 0x0800000B.
            List<CMemBlock> blocks = parser.MemMap.ToList();
            Assert.Equal(2, blocks.Count);
            Assert.Equal(0xF000UL, blocks[0].Start);
            Assert.Equal(ToolInfo, blocks[0].Block);
            Assert.Equal(0x08000000UL, blocks[1].Start);
            Assert.Equal(0x0800000BUL, blocks[1].End);
            Assert.Equal(Firmware, blocks[1].Block);
        }

        [Fact]
        public void ReadsFirmwareAndToolInfoFromHexFile()
        {
            AssertFirmwareRead(new CHexParser(WriteFile(".hex", HexFile), null));
        }

        [Fact]
        public void ReadsFirmwareAndToolInfoFromS19File()
        {
            AssertFirmwareRead(new CS19Parser(WriteFile(".s19", S19File), null));
        }

        [Fact]
        public void RejectsBrokenFiles()
        {
            // This record's checksum is 5C, so ending it in 00 breaks only the checksum. The next
            // case drops the ':' start code instead.
            string badChecksum = HexFile[1].Substring(0, HexFile[1].Length - 2) + "00";
            Assert.Throws<ExcParserFormat>(() => new CHexParser(WriteFile(".hex", HexFile[0], badChecksum), null));
            Assert.Throws<ExcParserFormat>(() => new CHexParser(WriteFile(".hex", HexFile[0], HexFile[1].Substring(1)), null));
            // A type-2 record is expected to fail as an unknown type rather than as a format
            // error.
            Assert.Throws<ExcParserTyp>(() => new CHexParser(WriteFile(".hex", Record(":", 2, 0, 2, new byte[] { 0x10, 0x00 })), null));

            // This S3 record's checksum is 4E, so 00 makes it wrong.
            string badS19Checksum = S19File[1].Substring(0, S19File[1].Length - 2) + "00";
            Assert.Throws<ExcParserFormat>(() => new CS19Parser(WriteFile(".s19", badS19Checksum), null));
            Assert.Throws<ExcParserFormat>(() => new CS19Parser(WriteFile(".s19", HexFile[1]), null));
        }

        [Fact]
        public void NoToolInfoWhereNoBlockStarts()
        {
            CHexParser parser = new CHexParser(WriteFile(".hex", HexFile), null);
            // 0xF001 lies inside the tool-info block, but no block starts there.
            parser.BSL_PCtoolInfoAddr = 0xF001;
            Assert.False(parser.DecodeInfoStructures());
        }

        // BSL_Download removes the tool-info block before erasing and writing the rest.
        [Fact]
        public void DeleteBlockAreaKeepsTheBytesOutsideIt()
        {
            CMemMap map = new CHexParser(WriteFile(".hex", HexFile), null).MemMap;
            // ToolInfo is 24 bytes, so 0xF000..0xF017 removes exactly its block.
            map.DeleteBlockArea(0xF000, 0xF000 + (ulong)ToolInfo.Length - 1);
            CMemBlock firmware = Assert.Single(map);
            Assert.Equal(0x08000000UL, firmware.Start);
            Assert.Equal(Firmware, firmware.Block);

            // Cutting this inclusive range splits the firmware into 10..13 at 0x08000000 and
            // 18..1B at 0x08000008.
            map.DeleteBlockArea(0x08000004, 0x08000007);
            List<CMemBlock> blocks = map.ToList();
            Assert.Equal(2, blocks.Count);
            Assert.Equal(Firmware.Take(4), blocks[0].Block);
            Assert.Equal(0x08000008UL, blocks[1].Start);
            Assert.Equal(Firmware.Skip(8), blocks[1].Block);
        }

        [Fact]
        public void MemMapJoinsContiguousBytesInAnyOrder()
        {
            CMemMap map = new CMemMap();
            map[0x102] = 2;
            map[0x100] = 0;
            // 0x101 fills the gap between 0x100 and 0x102, and 0xFF extends the front.
            map[0x101] = 1;
            map[0x0FF] = 0xFF;
            CMemBlock block = Assert.Single(map);
            Assert.Equal(0x0FFUL, block.Start);
            Assert.Equal(new byte[] { 0xFF, 0, 1, 2 }, block.Block);
        }

        [Fact]
        public void BootloaderInfosAreReadAtTheirOffset()
        {
            // The leading 0xAA tests the offset: the key sits at 1, 00 D8 reads as 216, and 01 02
            // at 7 gives version 0x0102.
            byte[] answer = { 0xAA, 0x83, 0x00, 0x04, 0x3F, 0x00, 0xD8, 0x01, 0x02 };
            BSL_SBslInfo bsl = new BSL_SBslInfo();
            bsl.DeSerialize(answer, 1);
            Assert.Equal(new byte[] { 0x83, 0x00, 0x04, 0x3F }, bsl.HWSWkey);
            Assert.Equal(216, bsl.maxTelegramLen);

            BSL_SAppInfo app = new BSL_SAppInfo();
            app.DeSerialize(answer, 7);
            Assert.Equal(0x0102, app.appVersion);
        }
    }
}
