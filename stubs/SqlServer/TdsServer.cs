// Stand-in for SQL Server (stubs/SqlServer): not the real server. Speaks the part of TDS 7.4 that the
// project's SqlClient calls use: PRELOGIN (answered with no encryption), LOGIN7 for any user, SQL
// batches, RPC sp_executesql and stored procedures by name with OUTPUT parameters. Statements go to
// Database; values come back as int, float, nvarchar, uniqueidentifier, datetime or bit after the
// declared column types.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerStub
{
    public class TdsServer
    {
        private const int PacketSize = 4096;
        private static readonly DateTime BaseDate = new DateTime(1900, 1, 1);
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // Latin1_General_CI_AS
        private readonly TcpListener _listener;

        /// <summary>
        /// The database that the next statements run on
        /// </summary>
        public Database Database { get; set; }

        public TdsServer(int port, Database database)
        {
            // Binds the loopback address only, so only local clients can connect; SQL Server
            // listens on whatever addresses it is configured for.
            _listener = new TcpListener(IPAddress.Loopback, port);
            Database = database;
        }

        public void Start()
        {
            _listener.Start();
            new Thread(() => { while (true) Serve(_listener.AcceptTcpClient()); }) { IsBackground = true }.Start();
        }

        private void Serve(TcpClient client)
        {
            new Thread(() =>
            {
                using (client)
                {
                    try
                    {
                        NetworkStream stream = client.GetStream();
                        byte type;
                        byte[] message;
                        while ((message = ReadMessage(stream, out type)) != null)
                        {
                            byte[] reply = Reply(type, new BinaryReader(new MemoryStream(message), Encoding.Unicode));
                            if (reply == null) return;
                            WriteMessage(stream, reply);
                        }
                    }
                    catch (IOException)
                    {
                    }
                }
            }) { IsBackground = true }.Start();
        }

        private static byte[] ReadMessage(Stream stream, out byte type)
        {
            MemoryStream message = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            do
            {
                if (!ReadFully(stream, header, 8)) return null;
                type = header[0];
                byte[] payload = new byte[(header[2] << 8 | header[3]) - 8];
                if (!ReadFully(stream, payload, payload.Length)) return null;
                message.Write(payload, 0, payload.Length);
            } while ((header[1] & 0x01) == 0);
            return message.ToArray();
        }

        private static bool ReadFully(Stream stream, byte[] buffer, int count)
        {
            for (int read = 0, n; read < count; read += n)
            {
                if ((n = stream.Read(buffer, read, count - read)) == 0) return false;
            }
            return true;
        }

        private static void WriteMessage(Stream stream, byte[] reply)
        {
            byte packetId = 1;
            for (int offset = 0; offset < reply.Length || offset == 0; offset += PacketSize - 8)
            {
                int length = Math.Min(PacketSize - 8, reply.Length - offset);
                bool last = offset + length >= reply.Length;
                byte[] header = { 0x04, (byte)(last ? 0x01 : 0x00), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, packetId++, 0 };
                stream.Write(header, 0, 8);
                stream.Write(reply, offset, length);
                if (last) break;
            }
        }

        private byte[] Reply(byte type, BinaryReader request)
        {
            MemoryStream reply = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(reply, Encoding.Unicode);
            switch (type)
            {
                case 0x12: // PRELOGIN: VERSION and ENCRYPTION (not supported), then the terminator
                    writer.Write(new byte[] { 0x00, 0, 11, 0, 6, 0x01, 0, 17, 0, 1, 0xFF, 11, 0, 0, 0, 0, 0, 0x02 });
                    break;
                case 0x10: // LOGIN7: any user may log in; the reply sets the default collation
                    writer.Write(new byte[] { 0xE3, 8, 0, 7, 5 });
                    writer.Write(Collation);
                    writer.Write((byte)0);
                    byte[] name = Encoding.Unicode.GetBytes("SQL Server");
                    writer.Write((byte)0xAD);
                    writer.Write((ushort)(10 + name.Length));
                    writer.Write(new byte[] { 0x01, 0x74, 0x00, 0x00, 0x04, (byte)(name.Length / 2) });
                    writer.Write(name);
                    writer.Write(new byte[] { 11, 0, 0, 0 });
                    WriteDone(writer, 0xFD, 0, -1);
                    break;
                case 0x01: // SQL batch
                    SkipHeaders(request);
                    string sql = new string(request.ReadChars((int)(request.BaseStream.Length - request.BaseStream.Position) / 2));
                    Run(writer, 0xFD, () => Database.Execute(sql, new Dictionary<string, object>(), reader => WriteResult(writer, reader, 0xFD)));
                    break;
                case 0x03: // RPC
                    RunProcedure(request, writer);
                    break;
                case 0x06: // attention
                    // Nothing is cancelled, since each request has run to its end before its reply
                    // is sent; SQL Server stops the running request.
                    WriteDone(writer, 0xFD, 0x20, -1);
                    break;
                default:
                    return null;
            }
            return reply.ToArray();
        }

        private void RunProcedure(BinaryReader request, BinaryWriter writer)
        {
            SkipHeaders(request);
            int nameLength = request.ReadUInt16();
            string procedure = nameLength == 0xFFFF ? "#" + request.ReadUInt16() : new string(request.ReadChars(nameLength));
            request.ReadUInt16();
            List<string> names = new List<string>();
            List<object> values = new List<object>();
            List<bool> outputs = new List<bool>();
            while (request.BaseStream.Position < request.BaseStream.Length)
            {
                names.Add(new string(request.ReadChars(request.ReadByte())));
                outputs.Add((request.ReadByte() & 0x01) != 0);
                values.Add(ReadValue(request));
            }
            bool executeSql = procedure == "#10"; // sp_executesql: the statement, its parameter list, then the parameters
            Dictionary<string, object> variables = new Dictionary<string, object>();
            // The second sp_executesql parameter, the declarations, is ignored, so values keep the
            // types they arrive with. SQL Server converts them to the declared types.
            for (int i = executeSql ? 2 : 0; i < names.Count; i++) variables[names[i]] = values[i];
            Run(writer, 0xFE, () =>
            {
                Action<IDataReader> onResult = reader => WriteResult(writer, reader, 0xFF);
                int changed = executeSql ? Database.Execute((string)values[0], variables, onResult)
                    : Database.ExecuteProcedure(procedure, variables, onResult);
                for (int i = 0; i < names.Count; i++)
                {
                    if (!outputs[i]) continue;
                    writer.Write((byte)0xAC);
                    writer.Write((ushort)i);
                    WriteName(writer, names[i]);
                    writer.Write((byte)0x01);
                    WriteValueAndType(writer, variables[names[i]]);
                }
                writer.Write((byte)0x79);
                writer.Write(0);
                return changed;
            });
        }

        /// <summary>
        /// Runs a statement and ends the reply with its DONE token; an error is sent as an ERROR token
        /// </summary>
        private static void Run(BinaryWriter writer, byte doneToken, Func<int> statement)
        {
            long start = writer.BaseStream.Position;
            try
            {
                WriteDone(writer, doneToken, 0x10, statement());
            }
            catch (Exception e)
            {
                // Output already written for this request, earlier result sets included, is
                // dropped. The client sees only the error, where SQL Server would have sent those
                // results first.
                writer.BaseStream.SetLength(start);
                string message = e.Message;
                byte[] server = Encoding.Unicode.GetBytes("127.0.0.1");
                writer.Write((byte)0xAA);
                writer.Write((ushort)(4 + 1 + 1 + 2 + message.Length * 2 + 1 + server.Length + 1 + 4));
                // Every failure gets the same fixed number, state, class and line, plus the
                // exception's own message. SQL Server reports the number and text of the actual
                // error.
                writer.Write(50000);
                writer.Write(new byte[] { 1, 16 });
                writer.Write((ushort)message.Length);
                writer.Write(message.ToCharArray());
                writer.Write((byte)(server.Length / 2));
                writer.Write(server);
                writer.Write((byte)0);
                writer.Write(1);
                WriteDone(writer, doneToken, 0x02, -1);
            }
        }

        private static void SkipHeaders(BinaryReader request)
        {
            // The headers block, with its transaction descriptor, is skipped unread; SQL Server
            // acts on it.
            request.BaseStream.Position = request.ReadUInt32();
        }

        private static void WriteDone(BinaryWriter writer, byte token, ushort status, long count)
        {
            writer.Write(token);
            writer.Write((ushort)(count < 0 ? status & ~0x10 : status));
            writer.Write((ushort)0);
            writer.Write(Math.Max(count, 0));
        }

        private static void WriteName(BinaryWriter writer, string name)
        {
            writer.Write((byte)name.Length);
            writer.Write(name.ToCharArray());
        }

        /// <summary>
        /// Sends a result set: its columns typed after the declared column types, then its rows
        /// </summary>
        private static void WriteResult(BinaryWriter writer, IDataReader reader, byte doneToken)
        {
            byte[] types = new byte[reader.FieldCount];
            writer.Write((byte)0x81);
            writer.Write((ushort)types.Length);
            for (int i = 0; i < types.Length; i++)
            {
                types[i] = TypeOf(reader.GetFieldType(i));
                writer.Write(0);
                writer.Write((ushort)0x0001);
                WriteType(writer, types[i]);
                WriteName(writer, reader.GetName(i));
            }
            int rows = 0;
            for (; reader.Read(); rows++)
            {
                writer.Write((byte)0xD1);
                for (int i = 0; i < types.Length; i++) WriteValue(writer, types[i], reader.GetValue(i));
            }
            WriteDone(writer, doneToken, 0x11, rows);
        }

        private static byte TypeOf(Type type)
        {
            if (type == typeof(Guid)) return 0x24;
            if (type == typeof(DateTime)) return 0x6F;
            if (type == typeof(bool)) return 0x68;
            // Every integer width goes out as a 4-byte int, so a long beyond the Int32 range makes
            // Convert.ToInt32 throw; SQL Server would send bigint. Decimals go out as float.
            if (type == typeof(long) || type == typeof(int) || type == typeof(short) || type == typeof(byte)) return 0x26;
            if (type == typeof(double) || type == typeof(float) || type == typeof(decimal)) return 0x6D;
            return 0xE7;
        }

        private static void WriteType(BinaryWriter writer, byte type)
        {
            writer.Write(type);
            switch (type)
            {
                case 0x24: writer.Write((byte)16); break;
                case 0x6F: writer.Write((byte)8); break;
                case 0x68: writer.Write((byte)1); break;
                case 0x26: writer.Write((byte)4); break;
                case 0x6D: writer.Write((byte)8); break;
                // Text columns get this type and one collation whatever their declared length; SQL
                // Server reports each column's own type.
                default: // nvarchar(4000)
                    writer.Write((ushort)8000);
                    writer.Write(Collation);
                    break;
            }
        }

        private static void WriteValueAndType(BinaryWriter writer, object value)
        {
            writer.Write(0);
            writer.Write((ushort)0x0001);
            // An output value is typed from what it holds after the run, not from its declared
            // type as on SQL Server. A NULL goes out as nvarchar.
            byte type = TypeOf(value.GetType());
            WriteType(writer, type);
            WriteValue(writer, type, value);
        }

        private static void WriteValue(BinaryWriter writer, byte type, object value)
        {
            if (value == null || value == DBNull.Value)
            {
                if (type == 0xE7) writer.Write((ushort)0xFFFF);
                else writer.Write((byte)0);
                return;
            }
            switch (type)
            {
                case 0x24:
                    writer.Write((byte)16);
                    writer.Write((value is Guid ? (Guid)value : new Guid((string)value)).ToByteArray());
                    break;
                case 0x6F:
                    DateTime date = Convert.ToDateTime(value, CultureInfo.InvariantCulture);
                    writer.Write((byte)8);
                    writer.Write((int)(date.Date - BaseDate).TotalDays);
                    writer.Write((int)Math.Round(date.TimeOfDay.TotalMilliseconds * 0.3));
                    break;
                case 0x68:
                    writer.Write((byte)1);
                    writer.Write(Convert.ToBoolean(value));
                    break;
                case 0x26:
                    writer.Write((byte)4);
                    writer.Write(Convert.ToInt32(value));
                    break;
                case 0x6D:
                    writer.Write((byte)8);
                    writer.Write(Convert.ToDouble(value));
                    break;
                default:
                    string text = Convert.ToString(value, CultureInfo.InvariantCulture);
                    writer.Write((ushort)(text.Length * 2));
                    writer.Write(text.ToCharArray());
                    break;
            }
        }

        /// <summary>
        /// Reads an RPC parameter's TYPE_INFO and value into what SQLite stores: guids and dates as text
        /// </summary>
        private static object ReadValue(BinaryReader request)
        {
            byte type = request.ReadByte();
            if (type == 0xE7 || type == 0xA7 || type == 0xEF || type == 0xAF)
            {
                ushort size = request.ReadUInt16();
                // The parameter's collation is read past and ignored. Varchar bytes are decoded
                // with the machine's default encoding, not the collation's code page as on SQL
                // Server.
                request.ReadBytes(5);
                byte[] data;
                if (size == 0xFFFF) // PLP: a total length, then chunks up to a zero-length one
                {
                    if (request.ReadUInt64() == ulong.MaxValue) return DBNull.Value;
                    MemoryStream chunks = new MemoryStream();
                    for (int length; (length = request.ReadInt32()) > 0;) chunks.Write(request.ReadBytes(length), 0, length);
                    data = chunks.ToArray();
                }
                else
                {
                    ushort length = request.ReadUInt16();
                    if (length == 0xFFFF) return DBNull.Value;
                    data = request.ReadBytes(length);
                }
                return type == 0xE7 || type == 0xEF ? Encoding.Unicode.GetString(data) : Encoding.Default.GetString(data);
            }
            request.ReadByte();
            byte[] value = request.ReadBytes(request.ReadByte());
            if (value.Length == 0) return DBNull.Value;
            switch (type)
            {
                case 0x24:
                    return new Guid(value).ToString();
                case 0x6F:
                    DateTime date = BaseDate.AddDays(BitConverter.ToInt32(value, 0)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(value, 4) / 0.3));
                    return date.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
                case 0x6D:
                    return value.Length == 8 ? BitConverter.ToDouble(value, 0) : BitConverter.ToSingle(value, 0);
                case 0x26:
                case 0x68:
                    return value.Length == 8 ? BitConverter.ToInt64(value, 0) : value.Length == 4 ? BitConverter.ToInt32(value, 0)
                        : value.Length == 2 ? BitConverter.ToInt16(value, 0) : (long)value[0];
                default:
                    throw new NotSupportedException("parameter type 0x" + type.ToString("X2"));
            }
        }
    }
}
