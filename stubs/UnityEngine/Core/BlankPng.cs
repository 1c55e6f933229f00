// Stand-in for the Unity engine (UnityEngine): the blank PNG that Application.CaptureScreenshot writes (nothing is rendered).
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine;

internal static class BlankPng {
    static uint[] crcTable;

    /// <summary>
    /// The image is all black, because each row is a zero filter byte followed by zero RGB bytes;
    /// Unity's CaptureScreenshot saves the rendered frame instead.
    /// </summary>
    internal static void Write(string path, int width, int height) {
        var raw = new MemoryStream();
        using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true)) {
            var row = new byte[1 + width * 3];
            for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
        }
        var png = new MemoryStream();
        png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
        var header = new byte[13];
        Put(header, 0, (uint)width);
        Put(header, 4, (uint)height);
        header[8] = 8;
        header[9] = 2;
        Chunk(png, "IHDR", header);
        Chunk(png, "IDAT", raw.ToArray());
        Chunk(png, "IEND", new byte[0]);
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
        File.WriteAllBytes(path, png.ToArray());
    }

    static void Chunk(Stream s, string type, byte[] data) {
        var b = new byte[12 + data.Length];
        Put(b, 0, (uint)data.Length);
        Encoding.ASCII.GetBytes(type, 0, 4, b, 4);
        data.CopyTo(b, 8);
        Put(b, 8 + data.Length, Crc(b, 4, 4 + data.Length));
        s.Write(b, 0, b.Length);
    }

    static void Put(byte[] b, int at, uint v) {
        b[at] = (byte)(v >> 24);
        b[at + 1] = (byte)(v >> 16);
        b[at + 2] = (byte)(v >> 8);
        b[at + 3] = (byte)v;
    }

    static uint Crc(byte[] b, int start, int count) {
        if (crcTable == null) {
            var t = new uint[256];
            for (uint n = 0; n < 256; n++) {
                uint c = n;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                t[n] = c;
            }
            crcTable = t;
        }
        uint crc = 0xFFFFFFFFu;
        for (int i = start; i < start + count; i++) crc = crcTable[(crc ^ b[i]) & 0xFF] ^ (crc >> 8);
        return crc ^ 0xFFFFFFFFu;
    }
}
