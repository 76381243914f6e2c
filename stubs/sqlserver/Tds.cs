// Stand-in for Microsoft SQL Server: the TDS 7.4 side of one client connection. It answers PRELOGIN
// (no encryption), LOGIN7 (any user and password), SQL batches, RPC calls (sp_executesql and the
// stored procedures of Session) and transaction-manager requests, and writes results as TDS tokens.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStub
{
    enum ColType { Int, BigInt, Bit, Float, Decimal, DateTime, String, Binary }

    class Column
    {
        public string Name;
        public ColType Type;
    }

    class StubError : Exception
    {
        public readonly int Number;
        public StubError(int number, string message) : base(message) { Number = number; }
    }

    /// <summary>Token stream of one reply.</summary>
    class TokenWriter
    {
        public const byte Done = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF;
        public const ushort More = 0x1, Error = 0x2, Count = 0x10;
        // SQL_Latin1_General_CP1_CI_AS
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        public readonly MemoryStream Buffer = new MemoryStream();
        public readonly BinaryWriter W;

        public TokenWriter() { W = new BinaryWriter(Buffer); }

        public void BVarChar(string s)
        {
            W.Write((byte)s.Length);
            W.Write(Encoding.Unicode.GetBytes(s));
        }

        public void DoneToken(byte token, ushort status, long count)
        {
            W.Write(token);
            W.Write(status);
            W.Write((ushort)0);
            W.Write(count);
        }

        public void EnvChange(byte type, string newValue, string oldValue)
        {
            W.Write((byte)0xE3);
            W.Write((ushort)(3 + 2 * (newValue.Length + oldValue.Length)));
            W.Write(type);
            BVarChar(newValue);
            BVarChar(oldValue);
        }

        /// <summary>Transaction ENVCHANGE (8 begin, 9 commit, 10 rollback) with its 8-byte descriptor.</summary>
        public void EnvChangeTransaction(byte type, long descriptor)
        {
            W.Write((byte)0xE3);
            W.Write((ushort)11);
            W.Write(type);
            if (type != 8)
                W.Write((byte)0);
            W.Write((byte)8);
            W.Write(descriptor);
            if (type == 8)
                W.Write((byte)0);
        }

        public void EnvChangeCollation()
        {
            W.Write((byte)0xE3);
            W.Write((ushort)8);
            W.Write((byte)7);
            W.Write((byte)5);
            W.Write(Collation);
            W.Write((byte)0);
        }

        public void ErrorToken(int number, string message)
        {
            if (message.Length > 4000)
                message = message.Substring(0, 4000);
            W.Write((byte)0xAA);
            W.Write((ushort)(4 + 1 + 1 + 2 + 2 * message.Length + 1 + 1 + 4));
            W.Write(number);
            W.Write((byte)1);
            W.Write((byte)16);
            W.Write((ushort)message.Length);
            W.Write(Encoding.Unicode.GetBytes(message));
            BVarChar("");
            BVarChar("");
            W.Write(1);
        }

        public void LoginAck()
        {
            const string name = "SQL Server stand-in";
            W.Write((byte)0xAD);
            W.Write((ushort)(1 + 4 + 1 + 2 * name.Length + 4));
            W.Write((byte)1);
            W.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            BVarChar(name);
            W.Write(new byte[] { 10, 50, 0x06, 0x40 });
        }

        public void ReturnStatus(int value)
        {
            W.Write((byte)0x79);
            W.Write(value);
        }

        public void ColMetadata(IList<Column> columns)
        {
            W.Write((byte)0x81);
            W.Write((ushort)columns.Count);
            foreach (Column c in columns)
            {
                W.Write(0);
                // Every column is sent with user type 0 and only the nullable flag set, where SQL
                // Server reports each column's own nullability, identity and updatability flags.
                W.Write((ushort)0x0001);
                switch (c.Type)
                {
                    case ColType.Int: W.Write((byte)0x26); W.Write((byte)4); break;
                    case ColType.BigInt: W.Write((byte)0x26); W.Write((byte)8); break;
                    case ColType.Bit: W.Write((byte)0x68); W.Write((byte)1); break;
                    case ColType.Float: W.Write((byte)0x6D); W.Write((byte)8); break;
                    case ColType.DateTime: W.Write((byte)0x6F); W.Write((byte)8); break;
                    // Decimal columns always report precision 38 and scale 7, and Row rounds
                    // values to 7 places, where SQL Server sends each column's declared precision
                    // and scale.
                    case ColType.Decimal: W.Write((byte)0x6A); W.Write((byte)17); W.Write((byte)38); W.Write((byte)7); break;
                    // String and binary columns are always described as nvarchar(max) and
                    // varbinary(max), sent in partial-length form whatever length they were
                    // declared with, unlike SQL Server.
                    case ColType.String: W.Write((byte)0xE7); W.Write((ushort)0xFFFF); W.Write(Collation); break;
                    case ColType.Binary: W.Write((byte)0xA5); W.Write((ushort)0xFFFF); break;
                }
                string name = c.Name.Length > 128 ? c.Name.Substring(0, 128) : c.Name;
                BVarChar(name);
            }
        }

        public void Row(IList<Column> columns, object[] values)
        {
            W.Write((byte)0xD1);
            for (int i = 0; i < columns.Count; i++)
            {
                object v = values[i];
                ColType t = columns[i].Type;
                if (v == null || v is DBNull)
                {
                    if (t == ColType.String || t == ColType.Binary)
                        W.Write(ulong.MaxValue);
                    else
                        W.Write((byte)0);
                    continue;
                }
                var inv = CultureInfo.InvariantCulture;
                switch (t)
                {
                    case ColType.Int: W.Write((byte)4); W.Write(Convert.ToInt32(v, inv)); break;
                    case ColType.BigInt: W.Write((byte)8); W.Write(Convert.ToInt64(v, inv)); break;
                    case ColType.Bit: W.Write((byte)1); W.Write((byte)(Convert.ToInt64(v, inv) != 0 ? 1 : 0)); break;
                    case ColType.Float: W.Write((byte)8); W.Write(Convert.ToDouble(v, inv)); break;
                    case ColType.DateTime:
                        // Stored as SQL Server day numbers since 1900-01-01; sent as days and 1/300 seconds
                        double d = Convert.ToDouble(v, inv);
                        int days = (int)Math.Floor(d);
                        long ticks = (long)Math.Round((d - days) * 86400 * 300);
                        if (ticks >= 86400 * 300)
                        {
                            days++;
                            ticks -= 86400 * 300;
                        }
                        W.Write((byte)8);
                        W.Write(days);
                        W.Write((uint)ticks);
                        break;
                    case ColType.Decimal:
                        decimal m = Math.Round(Convert.ToDecimal(v, inv), 7);
                        int[] bits = decimal.GetBits(decimal.Round(Math.Abs(m) * 10000000m));
                        W.Write((byte)17);
                        W.Write((byte)(m < 0 ? 0 : 1));
                        W.Write(bits[0]);
                        W.Write(bits[1]);
                        W.Write(bits[2]);
                        W.Write(0);
                        break;
                    default:
                        byte[] bytes = v as byte[] ?? Encoding.Unicode.GetBytes(Convert.ToString(v, inv));
                        W.Write((ulong)bytes.Length);
                        if (bytes.Length > 0)
                        {
                            W.Write(bytes.Length);
                            W.Write(bytes);
                        }
                        W.Write(0);
                        break;
                }
            }
        }
    }

    /// <summary>One client connection.</summary>
    class TdsConnection
    {
        readonly TcpClient m_client;
        readonly NetworkStream m_stream;
        readonly Session m_session;
        TokenWriter m_out = new TokenWriter();
        int m_packetSize = 4096;

        public TdsConnection(TcpClient client, string folder)
        {
            m_client = client;
            m_stream = client.GetStream();
            m_session = new Session(folder);
        }

        public void Run()
        {
            try
            {
                byte type, status;
                byte[] data;
                while ((data = ReadMessage(out type, out status)) != null)
                {
                    try
                    {
                        m_session.Tokens = m_out;
                        // RESETCONNECTION (0x08) and RESETCONNECTIONSKIPTRAN (0x10): a pooled connection is reused
                        if ((status & 0x18) != 0)
                            m_session.Reset();
                        switch (type)
                        {
                            case 0x12: PreLogin(); break;
                            case 0x10: Login(data); break;
                            // The ALL_HEADERS block, including any transaction descriptor, is only
                            // skipped, while SQL Server uses that descriptor to tie the request to
                            // its transaction.
                            case 0x01: m_session.Batch(Encoding.Unicode.GetString(data, HeadersLength(data), data.Length - HeadersLength(data)), null, false); break;
                            case 0x03: Rpc(data); break;
                            case 0x0E: Transaction(data); break;
                            case 0x06: m_out.DoneToken(TokenWriter.Done, 0x20, 0); break;
                            default: throw new StubError(8016, "TDS packet type " + type + " is not supported by the SQL Server stand-in.");
                        }
                    }
                    catch (Exception e)
                    {
                        // Tokens already written for this request are thrown away, so only the
                        // error is sent, whereas SQL Server still delivers the results it produced
                        // before the error.
                        m_out = new TokenWriter();
                        m_out.ErrorToken(e is StubError s ? s.Number : 50000, e.Message);
                        m_out.DoneToken(TokenWriter.Done, TokenWriter.Error, 0);
                    }
                    Send(0x04);
                }
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException)
            {
            }
            finally
            {
                m_session.Dispose();
                m_client.Close();
            }
        }

        byte[] ReadMessage(out byte type, out byte status)
        {
            var message = new MemoryStream();
            var header = new byte[8];
            type = status = 0;
            bool first = true;
            while (true)
            {
                if (!ReadExactly(header))
                    return null;
                if (first)
                {
                    type = header[0];
                    status = header[1];
                    first = false;
                }
                var body = new byte[((header[2] << 8) | header[3]) - 8];
                if (!ReadExactly(body))
                    return null;
                message.Write(body, 0, body.Length);
                if ((header[1] & 0x01) != 0)
                    return message.ToArray();
            }
        }

        bool ReadExactly(byte[] buffer)
        {
            int done = 0;
            while (done < buffer.Length)
            {
                int n = m_stream.Read(buffer, done, buffer.Length - done);
                if (n == 0)
                    return false;
                done += n;
            }
            return true;
        }

        void Send(byte type)
        {
            byte[] data = m_out.Buffer.ToArray();
            m_out = new TokenWriter();
            int offset = 0;
            byte packetId = 1;
            do
            {
                int length = Math.Min(m_packetSize - 8, data.Length - offset);
                bool last = offset + length == data.Length;
                var packet = new byte[length + 8];
                packet[0] = type;
                packet[1] = (byte)(last ? 1 : 0);
                packet[2] = (byte)((length + 8) >> 8);
                packet[3] = (byte)(length + 8);
                // Bytes 4 and 5 (the SPID) and the window byte stay zero in this stub, while SQL
                // Server puts the session's process id in every packet it sends.
                packet[6] = packetId++;
                Array.Copy(data, offset, packet, 8, length);
                m_stream.Write(packet, 0, packet.Length);
                offset += length;
            } while (offset < data.Length);
        }

        static int HeadersLength(byte[] data)
        {
            return BitConverter.ToInt32(data, 0);
        }

        void PreLogin()
        {
            var w = m_out.W;
            // Options: VERSION, ENCRYPTION, INSTOPT, THREADID, MARS; their data starts after 5 entries and the terminator
            byte[][] options = { new byte[] { 10, 50, 0x06, 0x40, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
            int offset = options.Length * 5 + 1;
            for (int i = 0; i < options.Length; i++)
            {
                w.Write((byte)i);
                w.Write((byte)(offset >> 8));
                w.Write((byte)offset);
                w.Write((byte)0);
                w.Write((byte)options[i].Length);
                offset += options[i].Length;
            }
            w.Write((byte)0xFF);
            foreach (byte[] option in options)
                w.Write(option);
        }

        void Login(byte[] data)
        {
            int size = BitConverter.ToInt32(data, 8);
            string database = Encoding.Unicode.GetString(data, BitConverter.ToUInt16(data, 68), 2 * BitConverter.ToUInt16(data, 70));
            try
            {
                m_session.Login(database.Length == 0 ? "master" : database);
            }
            catch (StubError e)
            {
                m_out.ErrorToken(4060, e.Message);
                m_out.DoneToken(TokenWriter.Done, TokenWriter.Error, 0);
                return;
            }
            m_out.EnvChangeCollation();
            if (size >= 512)
            {
                m_out.EnvChange(4, size.ToString(CultureInfo.InvariantCulture), m_packetSize.ToString(CultureInfo.InvariantCulture));
                m_packetSize = size;
            }
            m_out.LoginAck();
            m_out.DoneToken(TokenWriter.Done, 0, 0);
        }

        void Rpc(byte[] data)
        {
            int pos = HeadersLength(data);
            int nameLength = BitConverter.ToUInt16(data, pos);
            pos += 2;
            string name;
            if (nameLength == 0xFFFF)
            {
                int procId = BitConverter.ToUInt16(data, pos);
                pos += 2;
                name = procId == 10 ? "sp_executesql" : "#" + procId;
            }
            else
            {
                name = Encoding.Unicode.GetString(data, pos, 2 * nameLength);
                pos += 2 * nameLength;
            }
            pos += 2;

            var parameters = new List<KeyValuePair<string, object>>();
            while (pos < data.Length && data[pos] != 0x80 && data[pos] != 0xFF)
            {
                int length = data[pos++];
                string paramName = Encoding.Unicode.GetString(data, pos, 2 * length);
                pos += 2 * length + 1;
                parameters.Add(new KeyValuePair<string, object>(paramName, ReadValue(data, ref pos)));
            }
            m_session.Procedure(name, parameters);
        }

        /// <summary>Reads a parameter's TYPE_INFO and value; datetimes become day numbers.</summary>
        static object ReadValue(byte[] d, ref int pos)
        {
            byte type = d[pos++];
            int length;
            switch (type)
            {
                case 0x30: length = 1; break;
                case 0x32: length = 1; break;
                case 0x34: length = 2; break;
                case 0x38: length = 4; break;
                case 0x7F: case 0x3E: case 0x3D: length = 8; break;
                case 0x3B: length = 4; break;
                case 0x26: case 0x68: case 0x6D: case 0x6F:
                    pos++;
                    length = d[pos++];
                    break;
                case 0x6A: case 0x6C:
                    {
                        byte scale = d[pos + 2];
                        pos += 3;
                        length = d[pos++];
                        if (length == 0)
                            return DBNull.Value;
                        var bits = new int[4];
                        for (int i = 0; i < length - 1; i++)
                            bits[i / 4] |= d[pos + 1 + i] << (8 * (i % 4));
                        var value = new decimal(bits[0], bits[1], bits[2], d[pos] == 0, scale);
                        pos += length;
                        // Decimal and numeric parameters become double here, so digits beyond a
                        // double's precision are lost, while SQL Server keeps the exact decimal
                        // value.
                        return (double)value;
                    }
                case 0xE7: case 0xA7: case 0xEF: case 0xAF: case 0xA5: case 0xAD:
                    {
                        int max = BitConverter.ToUInt16(d, pos);
                        pos += 2;
                        if (type != 0xA5 && type != 0xAD)
                            pos += 5;
                        byte[] bytes;
                        if (max == 0xFFFF)
                            bytes = ReadPlp(d, ref pos);
                        else
                        {
                            length = BitConverter.ToUInt16(d, pos);
                            pos += 2;
                            bytes = length == 0xFFFF ? null : Slice(d, ref pos, length);
                        }
                        return Text(type, bytes);
                    }
                case 0x63: case 0x23: case 0x22:
                    {
                        pos += type == 0x22 ? 4 : 9;
                        length = BitConverter.ToInt32(d, pos);
                        pos += 4;
                        return Text(type, length < 0 ? null : Slice(d, ref pos, length));
                    }
                default:
                    // Parameter types such as date, time, datetime2, datetimeoffset, money and
                    // uniqueidentifier end up here and fail, though SQL Server accepts all of
                    // them.
                    throw new StubError(8016, "Parameter type 0x" + type.ToString("X2") + " is not supported by the SQL Server stand-in.");
            }
            if (length == 0)
                return DBNull.Value;
            byte[] v = Slice(d, ref pos, length);
            switch (type)
            {
                case 0x32: case 0x68: return v[0] != 0;
                case 0x3B: return (double)BitConverter.ToSingle(v, 0);
                case 0x3E: return BitConverter.ToDouble(v, 0);
                case 0x6D: return length == 4 ? BitConverter.ToSingle(v, 0) : BitConverter.ToDouble(v, 0);
                case 0x3D: case 0x6F:
                    if (length == 4)
                        return BitConverter.ToUInt16(v, 0) + BitConverter.ToUInt16(v, 2) / 1440.0;
                    return BitConverter.ToInt32(v, 0) + BitConverter.ToUInt32(v, 4) / (86400.0 * 300);
                default:
                    long n = 0;
                    for (int i = length - 1; i >= 0; i--)
                        n = (n << 8) | v[i];
                    // sign-extend the narrower integers
                    int shift = 64 - 8 * length;
                    return length == 1 ? n : (n << shift) >> shift;
            }
        }

        static object Text(byte type, byte[] bytes)
        {
            if (bytes == null)
                return DBNull.Value;
            if (type == 0xA5 || type == 0xAD || type == 0x22)
                return bytes;
            return (type == 0xE7 || type == 0xEF || type == 0x63 ? Encoding.Unicode : Encoding.Latin1).GetString(bytes);
        }

        static byte[] ReadPlp(byte[] d, ref int pos)
        {
            ulong total = BitConverter.ToUInt64(d, pos);
            pos += 8;
            if (total == ulong.MaxValue)
                return null;
            var result = new MemoryStream();
            int chunk;
            while ((chunk = BitConverter.ToInt32(d, pos)) != 0)
            {
                result.Write(d, pos + 4, chunk);
                pos += 4 + chunk;
            }
            pos += 4;
            return result.ToArray();
        }

        static byte[] Slice(byte[] d, ref int pos, int length)
        {
            var result = new byte[length];
            Array.Copy(d, pos, result, 0, length);
            pos += length;
            return result;
        }

        void Transaction(byte[] data)
        {
            // Only the request type is read: the isolation level and transaction name of a begin
            // request are ignored, and other requests such as save points are refused, unlike SQL
            // Server.
            int request = BitConverter.ToUInt16(data, HeadersLength(data));
            switch (request)
            {
                case 5: m_out.EnvChangeTransaction(8, m_session.Transaction("BEGIN")); break;
                case 7: m_out.EnvChangeTransaction(9, m_session.Transaction("COMMIT")); break;
                case 8: m_out.EnvChangeTransaction(10, m_session.Transaction("ROLLBACK")); break;
                default: throw new StubError(8016, "Transaction request " + request + " is not supported by the SQL Server stand-in.");
            }
            m_out.DoneToken(TokenWriter.Done, 0, 0);
        }
    }
}
