/*
 * Loads the firmware file named on the command line with HxfFileTransformer and exits with code 1
 * when there is no argument or the loader gives null. Otherwise it copies the bytes into a
 * BytesBuilder and prints their count and first word.
 */
using System;

namespace ixlaDor.Example
{
    /// <summary>
    /// Loads a .hxf firmware file and prints its size and its first 16-bit word.
    /// </summary>
    internal class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("Usage: mono Example.exe <firmware.hxf>");
                return 1;
            }

            byte[] firmware = new HxfFileTransformer().LoadHxfFile(args[0]);
            if (firmware == null)
            {
                Console.WriteLine("The file {0} could not be loaded.", args[0]);
                return 1;
            }

            BytesBuilder builder = new BytesBuilder();
            builder.Add(firmware);
            Console.WriteLine("Bytes: {0}", builder.Length);
            // The true argument reads byte 0 as the low byte, whatever IsLittleEndian holds.
            Console.WriteLine("First word: 0x{0:X4}", builder.GetUInt16(0, true));
            return 0;
        }
    }
}
