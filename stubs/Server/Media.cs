// Part of the server stand-in: writes the seeded media files (PNG pictures, WAV audio, MP4 headers, xlsx caption sheets).
using System;
using System.IO;
using System.IO.Compression;
using System.Security;
using System.Text;

namespace ExhibitionHall.Server
{
    /// <summary>
    /// Builds whole files as byte arrays from a few parameters, and no method keeps state between
    /// calls. Png fills raw rows of one colour, each row starting with a zero filter byte. It
    /// deflates them with ZLibStream and wraps them in IHDR, IDAT and IEND chunks, and Chunk closes
    /// each chunk with a CRC-32 it computes bit by bit. Wav writes a RIFF header and sine samples
    /// through BinaryWriter, which is little-endian. Mp4 lays out its nested box sizes by hand.
    /// Xlsx renders the worksheet and shared-string XML and zips them with the package parts. BE
    /// writes big-endian 32-bit integers to a stream, and Put writes them into a byte array.
    /// </summary>
    public static class Media
    {
        /// <summary>A real PNG of one colour ("#rrggbb").</summary>
        public static byte[] Png(int width, int height, string color)
        {
            byte r = Convert.ToByte(color.Substring(1, 2), 16), g = Convert.ToByte(color.Substring(3, 2), 16), b = Convert.ToByte(color.Substring(5, 2), 16);
            var raw = new byte[(width * 3 + 1) * height];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int i = y * (width * 3 + 1) + 1 + x * 3;
                    raw[i] = r; raw[i + 1] = g; raw[i + 2] = b;
                }
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true)) z.Write(raw, 0, raw.Length);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new MemoryStream();
            BE(ihdr, width); BE(ihdr, height);
            ihdr.Write(new byte[] { 8, 2, 0, 0, 0 });
            Chunk(png, "IHDR", ihdr.ToArray());
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        /// <summary>A 16-bit mono 8 kHz WAV with a sine tone of the given length.</summary>
        public static byte[] Wav(double seconds, double frequency)
        {
            const int rate = 8000;
            int n = (int)(seconds * rate);
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + n * 2); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(rate); w.Write(rate * 2); w.Write((short)2); w.Write((short)16);
            w.Write(Encoding.ASCII.GetBytes("data")); w.Write(n * 2);
            for (int i = 0; i < n; i++) w.Write((short)(Math.Sin(2 * Math.PI * frequency * i / rate) * 8000));
            return ms.ToArray();
        }

        /// <summary>A short video's file: an MP4 "ftyp" box, a "moov" header (mvhd: 10 s; trak/tkhd: 640x360) and a "free" box naming it; no frames.</summary>
        public static byte[] Mp4(string note)
        {
            var ms = new MemoryStream();
            byte[] ftyp = Encoding.ASCII.GetBytes("ftypisom\0\0\u0002\0isommp41");
            BE(ms, ftyp.Length + 4); ms.Write(ftyp);
            var mvhd = new byte[100]; // version 0: times, timescale 1000, duration 10000, rate, volume, matrix, next track
            Put(mvhd, 12, 1000); Put(mvhd, 16, 10000); Put(mvhd, 20, 0x10000); Put(mvhd, 96, 2);
            var tkhd = new byte[84]; // version 0: track 1, duration, matrix, width and height in 16.16
            Put(tkhd, 12, 1); Put(tkhd, 20, 10000); Put(tkhd, 76, 640 << 16); Put(tkhd, 80, 360 << 16);
            BE(ms, 8 + 108 + 8 + 92); ms.Write(Encoding.ASCII.GetBytes("moov"));
            BE(ms, 108); ms.Write(Encoding.ASCII.GetBytes("mvhd")); ms.Write(mvhd);
            BE(ms, 8 + 92); ms.Write(Encoding.ASCII.GetBytes("trak"));
            BE(ms, 92); ms.Write(Encoding.ASCII.GetBytes("tkhd")); ms.Write(tkhd);
            byte[] free = Encoding.UTF8.GetBytes("free" + note);
            BE(ms, free.Length + 4); ms.Write(free);
            return ms.ToArray();
        }

        private static void Put(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        /// <summary>An xlsx workbook with one sheet "Sheet1" holding the rows as shared strings.</summary>
        public static byte[] Xlsx(string[][] rows)
        {
            var strings = new System.Collections.Generic.List<string>();
            var sheet = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\"?><worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>");
            for (int r = 0; r < rows.Length; r++)
            {
                sheet.Append("<row r=\"" + (r + 1) + "\">");
                for (int c = 0; c < rows[r].Length; c++)
                {
                    if (string.IsNullOrEmpty(rows[r][c])) continue;
                    sheet.Append("<c r=\"" + (char)('A' + c) + (r + 1) + "\" t=\"s\"><v>" + strings.Count + "</v></c>");
                    strings.Add(rows[r][c]);
                }
                sheet.Append("</row>");
            }
            sheet.Append("</sheetData></worksheet>");
            var shared = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\"?><sst xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" count=\"" + strings.Count + "\" uniqueCount=\"" + strings.Count + "\">");
            foreach (string s in strings) shared.Append("<si><t>" + SecurityElement.Escape(s) + "</t></si>");
            shared.Append("</sst>");
            const string ns = "http://schemas.openxmlformats.org/";
            var ms = new MemoryStream();
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            {
                Entry(zip, "[Content_Types].xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Types xmlns=\"" + ns + "package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/><Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/><Override PartName=\"/xl/sharedStrings.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sharedStrings+xml\"/></Types>");
                Entry(zip, "_rels/.rels", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Relationships xmlns=\"" + ns + "package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"" + ns + "officeDocument/2006/relationships/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>");
                Entry(zip, "xl/workbook.xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><workbook xmlns=\"" + ns + "spreadsheetml/2006/main\" xmlns:r=\"" + ns + "officeDocument/2006/relationships\"><sheets><sheet name=\"Sheet1\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>");
                Entry(zip, "xl/_rels/workbook.xml.rels", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Relationships xmlns=\"" + ns + "package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"" + ns + "officeDocument/2006/relationships/worksheet\" Target=\"worksheets/sheet1.xml\"/><Relationship Id=\"rId2\" Type=\"" + ns + "officeDocument/2006/relationships/sharedStrings\" Target=\"sharedStrings.xml\"/></Relationships>");
                Entry(zip, "xl/worksheets/sheet1.xml", sheet.ToString());
                Entry(zip, "xl/sharedStrings.xml", shared.ToString());
            }
            return ms.ToArray();
        }

        private static void Entry(ZipArchive zip, string name, string text)
        {
            using (var s = zip.CreateEntry(name).Open()) { byte[] b = Encoding.UTF8.GetBytes(text); s.Write(b, 0, b.Length); }
        }

        private static void Chunk(Stream png, string type, byte[] data)
        {
            BE(png, data.Length);
            byte[] head = Encoding.ASCII.GetBytes(type);
            png.Write(head); png.Write(data);
            uint crc = 0xFFFFFFFF;
            foreach (byte[] part in new[] { head, data })
                foreach (byte x in part)
                {
                    crc ^= x;
                    for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            BE(png, (int)~crc);
        }

        private static void BE(Stream s, int v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
    }
}
