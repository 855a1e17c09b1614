/*
 * Passes a fixed sequence of quality-inspection configuration paths, and one history file, to
 * EncryptionOrder2 from a single method on the MainWindow partial class. The calls run straight
 * down in source order: tree 0 second generation, tree 0 third generation, tree 1 second
 * generation, tree 1 third generation, and the history file last. The method keeps no locals.
 * Every call shares only two inputs: the base that the relative paths resolve against, and the
 * constant second argument. One catch turns any exception into a single ErrLog line, so every path
 * after the one that failed is skipped.
 */
using System.Net.Http;
using System.IO.Compression; // 引入压缩命名空间
using System.Windows.Forms;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using System.Xml.XPath;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using System.Data.SqlTypes;
using Newtonsoft.Json;
using NPOI.XSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using ICSharpCode.SharpZipLib.Zip;
using NPOI.OpenXmlFormats.Dml.Spreadsheet;
using System.Xml.XPath;
using Microsoft.Win32;
using System.Windows.Interop;

namespace CyleZo
{
    public partial class MainWindow
    {
        /// <summary>
        /// Runs EncryptionOrder2 over a fixed list of 225 quality-inspection configuration files:
        /// 156 under tree 0, 68 under tree 1, plus the history file. Nothing scans the folders. A
        /// ConfigFile.xml that is not named here is never processed, and each new variant needs its
        /// own line. Every call passes the same second argument, "Category". Exceptions from the
        /// calls are logged by the catch at the end, and nothing is returned to the caller.
        /// </summary>
        public void EncryptXml()
        {
            // One try covers every call, and the catch below logs the exception. The first call that
            // throws ends the whole run, with a log entry but no return value. Files listed before it have
            // already gone through EncryptionOrder2, and files after it are not touched. A caller
            // cannot tell from this method how far the run got.
            try
            { 

// The paths are relative, with no drive or leading separator, and use escaped backslashes. They
// only reach the files if the base EncryptionOrder2 resolves them against contains the
// CyleZoDriver folder. Each path follows QualityConfigFile\<0 or 1>\<generation>\<frame
// size>\<gear ratio>\<mounting>\<turns>\ConfigFile.xml. Within one ratio, tree 0 lists 反装 单圈, 反装
// 多圈, 正装 单圈, 正装 多圈. For tree 0 and 2代电机, 70S has only the 100 ratio (4 files). 70, 80 and 90 have
// 50, 80 and 100 (12 each). 110, 142 and 170 add 120 (16 each). That gives 4 + 36 + 48 = 88 files.
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\70S型号\\100减速比\\反装\\单圈\\ConfigFile.xml", "Category");
// Only the last folder name changes between the four lines of a ratio group. Each string is passed
// exactly as written, and nothing here checks that the folder exists before the call. What an
// absent file does is up to EncryptionOrder2. If it throws, the catch ends the run at that point.
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\70S型号\\100减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\70S型号\\100减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\70S型号\\100减速比\\正装\\多圈\\ConfigFile.xml", "Category");
// 70型号 opens with three ratio groups in ascending order, 50, 80 and 100, with four leaves each,
// which gives 12 paths. Its folder name differs from 70S型号 only by the letter S. The 4 paths above
// and these 12 are separate subtrees, so a path edit made for one size does not reach the other.
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\70型号\\50减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\70型号\\50减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\70型号\\50减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\70型号\\50减速比\\正装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\70型号\\80减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\70型号\\80减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\70型号\\80减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\70型号\\80减速比\\正装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\70型号\\100减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\70型号\\100减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\70型号\\100减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\70型号\\100减速比\\正装\\多圈\\ConfigFile.xml", "Category");
// 80型号 repeats the 70型号 layout exactly: 50, 80 and 100 ratios, with mounting first and turns
// second in each, for 12 paths.
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\80型号\\50减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\80型号\\50减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\80型号\\50减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\80型号\\50减速比\\正装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\80型号\\80减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\80型号\\80减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\80型号\\80减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\80型号\\80减速比\\正装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\80型号\\100减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\80型号\\100减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\80型号\\100减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\80型号\\100减速比\\正装\\多圈\\ConfigFile.xml", "Category");
// 90型号 is the last second-generation size in tree 0 with only three ratios. Every later size in
// this branch also lists a 120 group.
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\90型号\\50减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\90型号\\50减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\90型号\\50减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\90型号\\50减速比\\正装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\90型号\\80减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\90型号\\80减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\90型号\\80减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\90型号\\80减速比\\正装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\90型号\\100减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\90型号\\100减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\90型号\\100减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\90型号\\100减速比\\正装\\多圈\\ConfigFile.xml", "Category");
// Here each size spans 4 ratios × 2 mountings × 2 turn folders = 16 calls, where the sizes above
// had 12. The 120 group always comes after 100.
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\110型号\\50减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\110型号\\50减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\110型号\\50减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\110型号\\50减速比\\正装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\110型号\\80减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\110型号\\80减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\110型号\\80减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\110型号\\80减速比\\正装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\110型号\\100减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\110型号\\100减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\110型号\\100减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\110型号\\100减速比\\正装\\多圈\\ConfigFile.xml", "Category");
// In this branch the 120 ratio appears only for 110, 142 and 170. A 120减速比 folder under 70, 80 or
// 90 would not be passed to EncryptionOrder2.
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\110型号\\120减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\110型号\\120减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\110型号\\120减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\110型号\\120减速比\\正装\\多圈\\ConfigFile.xml", "Category");
// 142型号 has the same four-ratio, 16-path block as 110, with leaves in the same mounting-first
// order.
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\142型号\\50减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\142型号\\50减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\142型号\\50减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\142型号\\50减速比\\正装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\142型号\\80减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\142型号\\80减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\142型号\\80减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\142型号\\80减速比\\正装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\142型号\\100减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\142型号\\100减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\142型号\\100减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\142型号\\100减速比\\正装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\142型号\\120减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\142型号\\120减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\142型号\\120减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\142型号\\120减速比\\正装\\多圈\\ConfigFile.xml", "Category");
// 170型号 closes the second-generation part of tree 0. The first call under 3代电机 follows directly
// after its 120 正装 多圈 path.
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\170型号\\50减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\170型号\\50减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\170型号\\50减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\170型号\\50减速比\\正装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\170型号\\80减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\170型号\\80减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\170型号\\80减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\170型号\\80减速比\\正装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\170型号\\100减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\170型号\\100减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\170型号\\100减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\170型号\\100减速比\\正装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\170型号\\120减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\170型号\\120减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\170型号\\120减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\170型号\\120减速比\\正装\\多圈\\ConfigFile.xml", "Category");
// The 3代电机 branch of tree 0 keeps the same leaf order as the branch above. 70S again has only the
// 100 ratio (4 paths). 70F, 70, 80 and 90 each have 50, 80 and 100 (12 each, 48 in all). 110 and
// 142 have only 100 and 120 (8 each, 16 in all). That gives 4 + 48 + 16 = 68, and together with
// the 88 second-generation paths it makes the 156 in tree 0.
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70S型号\\100减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70S型号\\100减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70S型号\\100减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70S型号\\100减速比\\正装\\多圈\\ConfigFile.xml", "Category");
// In tree 0, 70F型号 is listed only under 3代电机. It sits between 70S and 70, so sizes do not follow a
// strict numeric or alphabetical order. A new size has to be placed by hand, and its position
// decides whether it runs before or after a failing call.
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70F型号\\50减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70F型号\\50减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70F型号\\50减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70F型号\\50减速比\\正装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70F型号\\80减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70F型号\\80减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70F型号\\80减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70F型号\\80减速比\\正装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70F型号\\100减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70F型号\\100减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70F型号\\100减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70F型号\\100减速比\\正装\\多圈\\ConfigFile.xml", "Category");
// Third-generation 70型号 uses the same three ratios and four leaves as its second-generation
// counterpart, for 12 paths.
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70型号\\50减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70型号\\50减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70型号\\50减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70型号\\50减速比\\正装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70型号\\80减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70型号\\80减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70型号\\80减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70型号\\80减速比\\正装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70型号\\100减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70型号\\100减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70型号\\100减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70型号\\100减速比\\正装\\多圈\\ConfigFile.xml", "Category");
// 80型号 under 3代电机 also has the full 50, 80 and 100 set, for 12 paths.
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\80型号\\50减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\80型号\\50减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\80型号\\50减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\80型号\\50减速比\\正装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\80型号\\80减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\80型号\\80减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\80型号\\80减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\80型号\\80减速比\\正装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\80型号\\100减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\80型号\\100减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\80型号\\100减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\80型号\\100减速比\\正装\\多圈\\ConfigFile.xml", "Category");
// 90型号 is the last third-generation size in tree 0 that lists the 50 and 80 ratios.
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\90型号\\50减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\90型号\\50减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\90型号\\50减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\90型号\\50减速比\\正装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\90型号\\80减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\90型号\\80减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\90型号\\80减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\90型号\\80减速比\\正装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\90型号\\100减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\90型号\\100减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\90型号\\100减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\90型号\\100减速比\\正装\\多圈\\ConfigFile.xml", "Category");
// Under 3代电机, 110型号 starts at the 100 ratio and lists 100 and 120 only. Under 2代电机 it also has 50
// and 80. Files in third-generation 110 folders for 50 or 80 are not processed by this method.
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\110型号\\100减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\110型号\\100减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\110型号\\100减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\110型号\\100减速比\\正装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\110型号\\120减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\110型号\\120减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\110型号\\120减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\110型号\\120减速比\\正装\\多圈\\ConfigFile.xml", "Category");
// 142型号 uses the same two ratios, 100 and 120, as third-generation 110, for 8 paths. Its 120 正装 多圈
// path is the last one in tree 0.
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\142型号\\100减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\142型号\\100减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\142型号\\100减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\142型号\\100减速比\\正装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\142型号\\120减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\142型号\\120减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\142型号\\120减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\142型号\\120减速比\\正装\\多圈\\ConfigFile.xml", "Category");
// Tree 1 starts here with a sparser second-generation set. For 90, 110 and 142, only 单圈 leaves are
// listed, 反装 before 正装 within each ratio. So 90 gives 3 ratios × 2 = 6 paths, 110 gives 4 × 2 = 8,
// and 142 gives 4. With 170's 16, tree 1 second generation totals 34.
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\90型号\\50减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\90型号\\50减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\90型号\\80减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\90型号\\80减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\90型号\\100减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\90型号\\100减速比\\正装\\单圈\\ConfigFile.xml", "Category");
// 110型号 in tree 1 keeps all four ratios, 50, 80, 100 and 120, but has no 多圈 entries, so each ratio
// contributes 2 paths.
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\110型号\\50减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\110型号\\50减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\110型号\\80减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\110型号\\80减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\110型号\\100减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\110型号\\100减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\110型号\\120减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\110型号\\120减速比\\正装\\单圈\\ConfigFile.xml", "Category");
// 142型号 in tree 1 lists just the 50 and 120 ratios, 单圈 only, for 4 paths. Its 80 and 100 ratio
// folders are not named, so they are not processed even if they exist on disk.
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\142型号\\50减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\142型号\\50减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\142型号\\120减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\142型号\\120减速比\\正装\\单圈\\ConfigFile.xml", "Category");
// 170型号 is the only second-generation size in tree 1 with 多圈 leaves. Within each ratio it runs 反装
// 单圈, 正装 单圈, 反装 多圈, 正装 多圈, grouping by turns first instead of by mounting as tree 0 does. Four
// ratios × 4 leaves = 16 paths. The order only decides which files have already been processed
// when an exception stops the run.
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\170型号\\50减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\170型号\\50减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\170型号\\50减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\170型号\\50减速比\\正装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\170型号\\80减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\170型号\\80减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\170型号\\80减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\170型号\\80减速比\\正装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\170型号\\100减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\170型号\\100减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\170型号\\100减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\170型号\\100减速比\\正装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\170型号\\120减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\170型号\\120减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\170型号\\120减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\170型号\\120减速比\\正装\\多圈\\ConfigFile.xml", "Category");
// Tree 1 third generation opens with 70F and 70, which use the full four-leaf layout for 50, 80
// and 100 (12 paths each). Then come 80 (4), 90 (2) and 110 (4). That gives 12 + 12 + 4 + 2 + 4 =
// 34, and together with the 34 second-generation paths tree 1 reaches 68.
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70F型号\\50减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70F型号\\50减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70F型号\\50减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70F型号\\50减速比\\正装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70F型号\\80减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70F型号\\80减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70F型号\\80减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70F型号\\80减速比\\正装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70F型号\\100减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70F型号\\100减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70F型号\\100减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70F型号\\100减速比\\正装\\多圈\\ConfigFile.xml", "Category");
// 70型号 here matches 70F's 12-path block ratio for ratio. It holds the last full three-ratio group
// in the list.
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70型号\\50减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70型号\\50减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70型号\\50减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70型号\\50减速比\\正装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70型号\\80减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70型号\\80减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70型号\\80减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70型号\\80减速比\\正装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70型号\\100减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70型号\\100减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70型号\\100减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70型号\\100减速比\\正装\\多圈\\ConfigFile.xml", "Category");
// In this branch 80型号 has only the 50 ratio, with all four leaves. Its 80 and 100 ratio folders
// are not listed.
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\80型号\\50减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\80型号\\50减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\80型号\\50减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\80型号\\50减速比\\正装\\多圈\\ConfigFile.xml", "Category");
// 90型号 in tree 1 third generation has one ratio, 50, and only 单圈 leaves. At 2 paths it is the
// smallest group in the list.
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\90型号\\50减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\90型号\\50减速比\\正装\\单圈\\ConfigFile.xml", "Category");
// 110型号 here lists only the 120 ratio, with four leaves. Its 正装 多圈 entry is the 224th and last
// ConfigFile.xml call, just before the history file.
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\110型号\\120减速比\\反装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\110型号\\120减速比\\反装\\多圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\110型号\\120减速比\\正装\\单圈\\ConfigFile.xml", "Category");
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\110型号\\120减速比\\正装\\多圈\\ConfigFile.xml", "Category");

// The history file sits directly under QualityConfigFile, not under tree 0 or 1, and has its own
// file name. Because it comes last, it is reached only when all 224 configuration calls return
// without throwing. It gets the same "Category" argument as the ConfigFile.xml paths.
EncryptionOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\历史记录\\历史记录配置文件.xml", "Category");
}
catch (System.Exception ex)
{
   // Only ex.Message is written. The stack trace and the path that was being processed are not, so
   // the entry alone does not name the file that stopped the run. Nothing is rethrown, so the
   // caller carries on normally. Running EncryptXml again starts over from the first tree 0 path,
   // including files that were already processed.
   OscilloscopeLibrary.ErrLog.WriteError("EncryptXml stopped before all configuration files were processed: " + ex.Message);
   }
}
}
}
