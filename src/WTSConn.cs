/*
 * Sends named commands to a remote server as XML text over one reused TCP connection and turns the
 * reply into a DataSet. ExecuteCMD builds the request, using MakeStrDS to encode the parameters
 * and adding one Required entry per requested result name. It frames the request with a length
 * header, writes it, reads until an end marker, then parses every Results block into rows of a
 * single table. LocateRow and FirstRow search such a DataSet, and GetCounter chains ExecuteCMD
 * with FirstRow to fetch one value. TryConnect opens the connection held in cli on first use, and
 * any failure inside ExecuteCMD clears it so the next call reconnects.
 */
using System;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Data;

namespace WelvaVan
{
    public class WTSConn
    {
        private string fHostAddr;
        private int fHostPort;
        /// <summary>
        /// Counts ExecuteCMD calls; the 101st call forces a full garbage collection and restarts
        /// the count at zero.
        /// </summary>
        private int GCCount = 0;
        /// <summary>
        /// Shared by every ExecuteCMD call; null means no connection has been opened yet or the
        /// last one was dropped after a failure.
        /// </summary>
        private TcpClient cli;
        // The protocol's code page, one byte per character both ways.
        private static readonly Encoding CodePage = Encoding.GetEncoding(1252);
        
        public WTSConn(string HostAddr, int HostPort, bool GPRS)
        {
            fHostAddr = HostAddr;
            fHostPort = HostPort;
        }

        private TcpClient TryConnect()
        {
            if (cli == null)
            {
                cli = new TcpClient();
                // IPAddress.Parse accepts only a literal address, so fHostAddr cannot be a host
                // name. cli is assigned before Connect, and if Connect throws during ExecuteCMD,
                // that method's catch resets it to null.
                cli.Connect(IPAddress.Parse(fHostAddr), fHostPort);
            }

            return cli;
        }

        /// <summary>
        /// Names and values are "|"-separated lists paired by position. A value enclosed in
        /// "&lt;&lt;@&gt;&gt;" markers is inserted as raw element content, and any other is escaped
        /// into its attribute. Without OneRecord the output is itself wrapped in those markers, so
        /// it can be passed as such a value.
        /// </summary>
        public String MakeStrDS(String dsName, String paramNames, String paramValues, bool OneRecord)
        {
            String Result;

            // With OneRecord the output is a bare run of elements, as ExecuteCMD puts inside
            // Params; otherwise it carries the markers and a dsName element around the content.
            if (OneRecord)
                Result = "";
            else
                Result = "<<@>>  <" + dsName + ">";

            int i = 0;
            int p = 0;
            int vp;

            while (paramNames != "")
            {
                // vp is the absolute index of the next "|" in the names. When none remains,
                // IndexOf gives -1, so vp equals i - 1 and the else branch takes the rest as the
                // final name.
                vp = paramNames.Substring(i, paramNames.Length - i).IndexOf("|") + i;

                string paramName;
                if (vp > i)
                {
                    paramName = paramNames.Substring(i, vp - i);
                    i = vp + 1;

                    if (paramValues.Substring(p, Math.Min(5, paramValues.Length - p)).Equals("<<@>>")) // inicia strDS
                    {
                        String tstr = paramValues.Substring(p + 5, paramValues.Length - p - 5);
                        vp = tstr.IndexOf("<<@>>") + p + 5;
                        // For values "<<@>>X <<@>>|v", the closing marker is at 7, so the value is
                        // "X" (length 1) and p moves to 13, just past the "|" that follows the
                        // marker.
                        string paramValue = paramValues.Substring(p + 5, vp - p - 6);
                        p = vp + 6;
                        Result = Result + "   <" + paramName + ">" + paramValue + "</" + paramName + ">";
                    }
                    else
                    {
                        vp = paramValues.Substring(p, paramValues.Length - p).IndexOf("|") + p;
                        string paramValue = paramValues.Substring(p, vp - p);
                        p = vp + 1;
                        // For dsName "param", name "A" and value "x&y", this appends    <param
                        // name="A" value="x&amp;y"/>.
                        Result = Result + "   <" + dsName + " name=\"" + paramName + "\" value=\"" + EscapaXml(paramValue) + "\"/>";
                    }

                }
                else
                {
                    paramName = paramNames.Substring(i, paramNames.Length - i);
                    if (paramValues.Substring(p, Math.Min(5, paramValues.Length - p)).Equals("<<@>>")) // inicia strDS
                    {
                        // As above, the closing "<<@>>" and the one character before it are dropped.
                        string paramValue = paramValues.Substring(p + 5, paramValues.Length - p - 11);
                        Result = Result + "   <" + paramName + ">" + paramValue + "</" + paramName + ">";
                        break;
                    }

                    string paramValue2 = paramValues.Substring(p, paramValues.Length - p);
                    Result = Result + "   <" + dsName + " name=\"" + paramName + "\" value=\"" + EscapaXml(paramValue2) + "\"/>";
                    break;
                }
            }

            if (!OneRecord)
                Result = Result + "</" + dsName + ">  <<@>>";

            return Result;
        }

        private static string EscapaXml(string valor)
        {
            // "&" is replaced first so the ampersands introduced by the later entities are not
            // escaped a second time.
            return valor.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");
        }

        public bool LocateRow(DataSet dsName, String FieldName, String FieldValue, out DataRow resultRow)
        {
            resultRow = null;
            // Tables and rows are scanned in order, and the first match ends the search.
            foreach (DataTable dt in dsName.Tables)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // A DBNull or non-string cell becomes null here, so a null FieldValue matches
                    // the first row holding such a cell.
                    string str = dr[FieldName] as string;
                    if (string.Equals(str, FieldValue))
                    {
                        resultRow = dr;
                        return true;
                    }
                }
            }
            return false;
        }

        public bool FirstRow(DataSet dsName, out DataRow resultRow)
        {
            resultRow = null;
            // Yields the first row of the first table that has any rows; if no table has rows, it
            // returns false with a null row.
            foreach (DataTable dt in dsName.Tables)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    resultRow = dr;
                    return true;
                }
            }
            return false;
        }

        public string GetCounter(String nome, int tamanho)
        {
            DataRow row1;
            // For nome "PED" and tamanho 6, the values sent are "PED|6|T". The result is the
            // RESULT field of the first returned row, or "" when no row comes back.
            if (FirstRow(ExecuteCMD("millenium.utils.default", "NOME|TAMANHO|TAM_REQUESTED", nome + "|" + tamanho + "|T", "RESULT"), out row1))
            {
                return row1["RESULT"] as string;
            }
            else
            {
                return "";
            }
        }

        public DataSet ExecuteCMD(String transName, String paramNames, string paramValues, string RequiredResults)
        {
            string strRes;
            Cursor oldCursor = Cursor.Current;

            GCCount++;
            if (GCCount > 100)
            {
                GC.Collect();
                GCCount = 0;
            }

            try
            {
                // The previous cursor is restored in the finally block, including when an
                // exception escapes.
                Cursor.Current = Cursors.WaitCursor;

                strRes = "<Method Name=\"" + transName + "\">  <Params>" + MakeStrDS("param", paramNames, paramValues, true) + "</Params>   <RequiredResults>";

                int p = 0;
                int pp;
                int rq = 0;

                while (RequiredResults != "")
                {
                    // Splits on "|" exactly as MakeStrDS does: each name before a "|" is taken in
                    // turn, and the remainder is the last name.
                    pp = RequiredResults.Substring(p, RequiredResults.Length - p).IndexOf("|") + p;

                    if (pp > p)
                    {
                        String paramName = RequiredResults.Substring(p, pp - p);
                        p = pp + 1;
                        strRes = strRes + "   <Required  name=\"" + paramName + "\"/>";
                    }
                    else
                    {
                        String paramName = RequiredResults.Substring(p, RequiredResults.Length - p);
                        strRes = strRes + "   <Required  name=\"" + paramName + "\"/>";
                        break;
                    }

                }
                strRes = strRes + "</RequiredResults></Method>\r";

                try
                {
                    Int32 retCount;
                    NetworkStream stream = TryConnect().GetStream();
                    // Framing header carrying the body's character count. Code page 1252 gives one
                    // byte per character, so this also equals the byte count.
                    strRes = @"#XML>" + strRes.Length + "<" + strRes;

                    // Writes the message in 2048-character slices, each encoded separately; with
                    // one byte per character, the byte stream equals encoding the whole string at
                    // once.
                    for (int start = 0; start <= strRes.Length; start += 2048)
                    {
                        Byte[] data = CodePage.GetBytes(strRes.Substring(start, Math.Min(strRes.Length - start, 2048)));
                        // Send the message to the connected TcpServer. 
                        stream.Write(data, 0, data.Length);
                    }
                    strRes = "";

                    // Each chunk is appended before searching, so the "<XMLEND/>" marker is found
                    // even when it arrives split across two reads.
                    do
                    {
                        // Buffer to store the response bytes.
                        Byte[] data = new Byte[2048];

                        // Read the first batch of the TcpServer response bytes.
                        retCount = stream.Read(data, 0, data.Length);

                        // Translate byte array to string
                        string responseData = CodePage.GetString(data, 0, retCount);

                        strRes = strRes + responseData;
                        // Zero bytes means the server closed the stream. The WTSError is caught
                        // below, which drops the connection and prefixes the message.
                        if (retCount == 0)
                            throw new WTSError("Conexão perdida com o servidor");
                    } while ((retCount != 0) && (strRes.IndexOf("<XMLEND/>") == -1));

                    DataSet dsRes = new DataSet();
                    // Every Results block adds its rows to this one table, so callers see a
                    // DataSet with a single table.
                    DataTable dt = dsRes.Tables.Add();
                    DataRow row = null;
                    dt.Columns.Add("ID", typeof(int));

                    int offset = 0;
                    int v = 0;
                    do
                    {
                        // v is the length of the next piece, ending just after "</Results>" (10
                        // characters). When there is none, IndexOf gives -1 and v becomes 9.
                        v = strRes.Substring(offset).IndexOf("</Results>") + 10;
                        if (v == 9)
                            v = strRes.Length - 9;

                        string pStr = strRes.Substring(offset, v);
                        offset = offset + v;

                        XmlReader reader = XmlReader.Create(new StringReader(pStr));

                        while (reader.Read())
                        {
                            switch (reader.NodeType)
                            {
                                case XmlNodeType.Element:
                                    if (reader.Name == "Results")
                                    {
                                        // A server-side error reported as an ErrorMessage
                                        // attribute aborts the parse. The catch below then rewraps
                                        // it with the last row ID.
                                        string strErr = reader["ErrorMessage"];
                                        if (strErr != null)
                                            throw new WTSError(strErr);
                                    }
                                    else if (reader.Name == "Row")
                                    {
                                        // rq keeps the ID of the last row begun, so a failure
                                        // message shows how far parsing got.
                                        rq = int.Parse(reader["ID"]);
                                        row = dt.Rows.Add(new object[] { int.Parse(reader["ID"]) });
                                    }
                                    else if (reader.Name == "Field")
                                    {
                                        try
                                        {
                                            string attribName = reader["Name"];
                                            // Columns are added as fields first appear, always
                                            // typed as string; rows added earlier hold DBNull in
                                            // such a column.
                                            if (dt.Columns.IndexOf(attribName) < 0)
                                                dt.Columns.Add(attribName, typeof(string));
                                            row[attribName] = reader["Value"];
                                        }
                                        catch
                                        {
                                            throw new WTSError("Erro de XML " + row.ToString());
                                        }
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }

                        reader.Close();
                        // Parsing repeats while another "</Results>" follows the consumed text, so
                        // the end marker after the last block is never parsed.
                        pp = strRes.Substring(offset).IndexOf("</Results>");
                    } while (pp > 0);

                    return dsRes;

                }
                catch (Exception e)
                {
                    // Clearing cli makes the next ExecuteCMD call open a new connection instead of
                    // reusing one left in an unknown state.
                    cli = null;
                    throw new WTSError("(R) " + rq.ToString() + " " + e.Message);
                }
            }
            finally
            {
                Cursor.Current = oldCursor;
            }
        }
    }
}
