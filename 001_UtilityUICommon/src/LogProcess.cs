/*
 * Holds a log directory path and turns a DataTable into a file in the XML Spreadsheet 2003 format
 * that Excel opens. OutputToExcel first parses a fixed template and finds its DocumentProperties,
 * Styles and Worksheet sections. It then adds a bold header style and a plain body style, writes
 * one header row of column names and one row per data row with every cell typed as String, stamps
 * the author and time, and saves to the given path. It reports the outcome as a bool rather than
 * throwing: a null table or any exception during the build and save gives false.
 */
using Microsoft.Win32;
using System;
using System.Data;
using System.Windows;
using System.Xml;


namespace UtilityUI.Common
{
    public class LogProcess
    {
        /// <summary>
        /// Relative to the system drive; LogDirectory puts the drive in front of it and appends the
        /// Log folder.
        /// </summary>
        private const String c_strProgramDataInfinityPath = @"\ProgramData\SampleVendor\Keyboard\Model 01\SampleSuite";
        /// <summary>
        /// The empty spreadsheet that OutputToExcel fills: DocumentProperties, Styles and a
        /// Worksheet whose first child is the Table.
        /// </summary>
        private const String c_strExcelTemplate = "<?xml version=\"1.0\"?><?mso-application progid=\"Excel.Sheet\"?>"
            + "<Workbook xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\" xmlns:ss=\"urn:schemas-microsoft-com:office:spreadsheet\" xmlns:x=\"urn:schemas-microsoft-com:office:excel\">"
            + "<DocumentProperties xmlns=\"urn:schemas-microsoft-com:office:office\"><Author/><LastAuthor/><Created/><LastSaved/><Company/></DocumentProperties>"
            + "<Styles/><Worksheet ss:Name=\"Sheet1\"><Table/></Worksheet></Workbook>";
        /// <summary>
        /// Evaluated once, when the class is first used: with systemdrive set to C: the result is
        /// C: followed by the constant path and \Log. If the variable is missing, concatenation
        /// treats the null as empty and the path starts with a backslash. The field is public and
        /// writable, so other code can point it elsewhere.
        /// </summary>
        public static String LogDirectory = Environment.GetEnvironmentVariable("systemdrive") + c_strProgramDataInfinityPath + "\\Log";
        public static void LogOut(String message)
        {
        }

        public static void Log_Test_FullPath(string strTestFullDir,string strTest)
        {
        }

        /// <summary>
        /// Returns true only after xmlDoc.Save completes. A null dt skips all work and returns
        /// false, and any exception from parsing, casting or saving is caught and also gives false.
        /// The XML is written under whatever extension path carries.
        /// </summary>
        public static bool OutputToExcel(DataTable dt, string path)
        {
            // The namespaces of the elements and attributes written below: the spreadsheet (ss)
            // namespace, and the excel (x) one for the font's Family.
            string Mysheetname = "urn:schemas-microsoft-com:office:spreadsheet";
            string Family = "urn:schemas-microsoft-com:office:excel";
            bool bresult = false;
            if (dt != null)
            {
                try
                {
                    #region 初始化附属内容
                    XmlDocument xmlDoc = new XmlDocument();
                    // The constant template is parsed again on each call, so no document state is
                    // shared between exports.
                    xmlDoc.LoadXml(c_strExcelTemplate);
                    //创建Worksheet根节点集合
                    XmlNode uppernode = xmlDoc.DocumentElement;
                    XmlNodeList nodelist = uppernode.ChildNodes;

                    //DocumentProperties节
                    XmlElement root_dp = null;
                    //Sheet节内容
                    XmlElement root_sheet = null;

                    //Styles节内容
                    XmlElement root_styles = null;

                    //遍历写入这三种节的节点位置
                    foreach (XmlNode node in nodelist)
                    {
                        // The cast holds for the shown template, whose root has only element
                        // children. A text or comment node added to the template would throw here,
                        // and the method would return false.
                        XmlElement root = (XmlElement)node;
                        if (root.Name == "DocumentProperties")
                        {
                            root_dp = root;
                        }
                        else if (root.Name == "Worksheet")
                        {

                            root_sheet = root;
                        }
                        else if (root.Name == "Styles")
                        {
                            root_styles = root;
                        }

                    }

                    // Guards against a template that lacks one of the three sections. The loop
                    // above fills each one only on an exact element name match.
                    if (!(root_dp != null && root_sheet != null && root_styles != null)) { return false; }

                    #endregion

                    #region sheet表格
                    //设置sheet名称
                    root_sheet.SetAttribute("Name", Mysheetname, dt.TableName);

                    //创建Table表头背景元素
                    XmlElement styleHeadColor = xmlDoc.CreateElement("Style", Mysheetname);
                    // s16 is the header style that every header cell's StyleID points to. It is
                    // the body font with Bold set to 1.
                    styleHeadColor.SetAttribute("ID", Mysheetname, "s16");
                    XmlElement Fonthead = xmlDoc.CreateElement("Font", Mysheetname);
                    Fonthead.SetAttribute("FontName", Mysheetname, "Arial");
                    Fonthead.SetAttribute("Family", Family, "Swiss");
                    Fonthead.SetAttribute("Color", Mysheetname, "#000000");
                    Fonthead.SetAttribute("Bold", Mysheetname, "1");

                    styleHeadColor.AppendChild(Fonthead);
                    root_styles.AppendChild(styleHeadColor);

                    //创建Table内容内容
                    XmlElement styleColor = xmlDoc.CreateElement("Style", Mysheetname);
                    styleColor.SetAttribute("ID", Mysheetname, "s17");
                    XmlElement Fonttable = xmlDoc.CreateElement("Font", Mysheetname);
                    Fonttable.SetAttribute("FontName", Mysheetname, "Arial");
                    Fonttable.SetAttribute("Family", Family, "Swiss");
                    Fonttable.SetAttribute("Color", Mysheetname, "#000000");

                    styleColor.AppendChild(Fonttable);
                    root_styles.AppendChild(styleColor);

                    //创建Table元素
                    XmlNode root_defaulttable = root_sheet.FirstChild;
                    ((XmlElement)root_defaulttable).SetAttribute("ExpandedColumnCount", Mysheetname, dt.Columns.Count.ToString());
                    ((XmlElement)root_defaulttable).SetAttribute("ExpandedRowCount", Mysheetname, (dt.Rows.Count + 2).ToString());

                    //创建内容列宽
                    for (int i = 0; i < dt.Columns.Count; i++)
                    {
                        XmlElement columnLength = xmlDoc.CreateElement("Column", Mysheetname);
                        columnLength.SetAttribute("Width", Mysheetname, "100");
                        columnLength.SetAttribute("AutoFitWidth", Mysheetname, "1");
                        root_defaulttable.AppendChild(columnLength);
                    }

                    //创建Table表头
                    XmlElement rowHead = xmlDoc.CreateElement("Row", Mysheetname);
                    for (int i = 0; i < dt.Columns.Count; i++)
                    {
                        XmlElement cellHead = xmlDoc.CreateElement("Cell", Mysheetname);
                        cellHead.SetAttribute("StyleID", Mysheetname, "s16");
                        // The root binds the ss prefix to this same spreadsheet namespace, so
                        // ss:Data here and the unprefixed Data in body cells are the same element.
                        XmlElement dataHead = xmlDoc.CreateElement("ss:Data", Mysheetname);
                        dataHead.SetAttribute("Type", Mysheetname, "String");
                        // The header text is the DataColumn's string form, which for a plain
                        // column is its ColumnName.
                        dataHead.InnerText = dt.Columns[i].ToString();
                        cellHead.AppendChild(dataHead);
                        rowHead.AppendChild(cellHead);
                    }
                    root_defaulttable.AppendChild(rowHead);

                    //创建内容
                    for (int j = 0; j < dt.Rows.Count; j++)
                    {
                        XmlElement rowbody = xmlDoc.CreateElement("Row", Mysheetname);
                        for (int i = 0; i < dt.Columns.Count; i++)
                        {
                            XmlElement cellbody = xmlDoc.CreateElement("Cell", Mysheetname);
                            cellbody.SetAttribute("StyleID", Mysheetname, "s17");
                            XmlElement databody = xmlDoc.CreateElement("Data", Mysheetname);
                            databody.SetAttribute("Type", Mysheetname, "String");
                            // Every value is written as text through ToString. A DBNull cell
                            // becomes an empty string, and numbers and dates lose their type in
                            // the sheet.
                            databody.InnerText = dt.Rows[j][i].ToString();
                            cellbody.AppendChild(databody);
                            rowbody.AppendChild(cellbody);
                        }
                        root_defaulttable.AppendChild(rowbody);
                    }
                    #endregion

                    //设置作者及时间内容
                    DateTime myDateTime = DateTime.Now;
                    //获取时间字符串
                    string timeString = string.Format("{0:s}Z", myDateTime.ToUniversalTime());
                    //获取DocumentProperties节下的内容
                    XmlNodeList dpNodelist = root_dp.ChildNodes;
                    //遍历修改
                    foreach (XmlNode rdp in dpNodelist)
                    {
                        if (rdp.Name == "Author" || rdp.Name == "LastAuthor")
                        {
                            // The Windows user running the process fills both author fields.
                            rdp.InnerText = Environment.UserName;
                        }
                        else if (rdp.Name == "Created" || rdp.Name == "LastSaved")
                        {
                            rdp.InnerText = timeString;
                        }
                        else if (rdp.Name == "Company")
                        {
                        }
                    }

                    // Creates or overwrites the file at path. A bad path or denied access throws,
                    // and the catch below turns that into false.
                    xmlDoc.Save(path);
                    bresult = true;
                }
                catch (Exception)
                {
                    bresult = false;
                }
            }
            return bresult;
        }
    }

}
