/*
 * Feeds a fixed, hand-written list of ConfigFile.xml paths, one at a time, to DeryptOrder2 from
 * the DecodeXml method of the partial MainWindow class, and every call passes "Category" as the
 * second argument. The paths form a tree under CyleZoDriver\configFile\eRobs\QualityConfigFile: a
 * 0 or 1 folder, then a 代电机 generation folder, a 型号 folder, a 减速比 folder, a 正装 or 反装 folder and a
 * 单圈 or 多圈 folder, plus one file under history. The calls run in the listed order on the thread
 * that calls DecodeXml, and all of them share one try block whose catch is empty. DecodeXml sets
 * no fields, returns nothing and reports no failure to its caller.
 */
namespace CyleZo
{
    using ICSharpCode.SharpZipLib.Zip;
    using Microsoft.Win32;
    using NPOI.HSSF.Util;
    using NPOI.SS.UserModel;
    using OscilloscopeLibrary;
    using System.ComponentModel;
    using System.Data.OleDb;
    using System.IO.Compression;
    using System.Net.NetworkInformation;
    using System.Net.Sockets;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Forms;

    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    { 
        /// <summary>
        /// Makes 225 DeryptOrder2 calls, 224 for the numbered folders and one for the history file,
        /// in a fixed order with no loop or directory scan. The set of files is decided here and
        /// not by what exists on disk, so a ConfigFile.xml placed in a new folder is never passed
        /// unless a line is added for it. Each path is a relative string literal, and the doubled
        /// backslashes are C# escapes, so each separator reaches DeryptOrder2 as a single
        /// backslash.
        /// </summary>
        public void DecodeXml()
        {           
            
            // One try covers every call, so the first exception thrown by any DeryptOrder2 call
            // ends the whole run; the empty catch then discards it and DecodeXml returns normally.
            // For example, if the call for 2代电机\70型号\100减速比\反装\单圈 throws, the twelve calls before
            // it have already run and all 212 after it are skipped. A call placed nearer the top
            // is therefore reached in more failure cases than one placed near the end.
            try
            {
                // Folder 0, 2代电机 block: 88 calls through the end of the 170型号 group. 70S型号 has
                // only the 100减速比 folder here, giving four calls. Within each ratio the order is
                // 反装\单圈, 反装\多圈, 正装\单圈, 正装\多圈, and that same order repeats for every ratio listed
                // in folder 0.
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\70S型号\\100减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\70S型号\\100减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\70S型号\\100减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\70S型号\\100减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                // 70型号 uses the 50, 80 and 100 减速比 folders, four calls each, twelve in all; it has
                // no 120减速比 entry in this list.
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\70型号\\50减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\70型号\\50减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\70型号\\50减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\70型号\\50减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\70型号\\80减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\70型号\\80减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\70型号\\80减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\70型号\\80减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\70型号\\100减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\70型号\\100减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\70型号\\100减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\70型号\\100减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                // 80型号 has the same 50/80/100 layout as 70型号, twelve calls, with no 120减速比 entry.
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\80型号\\50减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\80型号\\50减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\80型号\\50减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\80型号\\50减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\80型号\\80减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\80型号\\80减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\80型号\\80减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\80型号\\80减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\80型号\\100减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\80型号\\100减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\80型号\\100减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\80型号\\100减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                // 90型号 again covers three ratios times four mounting and turn combinations, twelve
                // calls, and is the last model in this block without a 120减速比 entry.
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\90型号\\50减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\90型号\\50减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\90型号\\50减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\90型号\\50减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\90型号\\80减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\90型号\\80减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\90型号\\80减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\90型号\\80减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\90型号\\100减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\90型号\\100减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\90型号\\100减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\90型号\\100减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                // 110型号 is the first model under 2代电机 in folder 0 to add a 120减速比 folder, so it
                // takes 16 calls: four ratios times four combinations.
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\110型号\\50减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\110型号\\50减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\110型号\\50减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\110型号\\50减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\110型号\\80减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\110型号\\80减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\110型号\\80减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\110型号\\80减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\110型号\\100减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\110型号\\100减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\110型号\\100减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\110型号\\100减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\110型号\\120减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\110型号\\120减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\110型号\\120减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\110型号\\120减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                // 142型号 follows the same four-ratio layout as 110型号, 16 calls in the same order.
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\142型号\\50减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\142型号\\50减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\142型号\\50减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\142型号\\50减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\142型号\\80减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\142型号\\80减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\142型号\\80减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\142型号\\80减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\142型号\\100减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\142型号\\100减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\142型号\\100减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\142型号\\100减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\142型号\\120减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\142型号\\120减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\142型号\\120减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\142型号\\120减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                // 170型号 closes the folder 0 2代电机 block with the same 16 calls; the next line
                // begins the 3代电机 block.
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\170型号\\50减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\170型号\\50减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\170型号\\50减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\170型号\\50减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\170型号\\80减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\170型号\\80减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\170型号\\80减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\170型号\\80减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\170型号\\100减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\170型号\\100减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\170型号\\100减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\170型号\\100减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\170型号\\120减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\170型号\\120减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\170型号\\120减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\2代电机\\170型号\\120减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                // Folder 0, 3代电机 block: 68 calls. It starts like the 2代电机 block, with four 70S型号
                // calls under 100减速比 only.
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70S型号\\100减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70S型号\\100减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70S型号\\100减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70S型号\\100减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                // 70F型号 appears only under 3代电机 in this list; here it has the 50, 80 and 100
                // ratios, twelve calls.
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70F型号\\50减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70F型号\\50减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70F型号\\50减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70F型号\\50减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70F型号\\80减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70F型号\\80减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70F型号\\80减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70F型号\\80减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70F型号\\100减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70F型号\\100减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70F型号\\100减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70F型号\\100减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                // 70型号 under 3代电机 mirrors its 2代电机 entries: 50, 80 and 100 ratios, twelve calls.
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70型号\\50减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70型号\\50减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70型号\\50减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70型号\\50减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70型号\\80减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70型号\\80减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70型号\\80减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70型号\\80减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70型号\\100减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70型号\\100减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70型号\\100减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\70型号\\100减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                // 80型号, twelve calls over the 50, 80 and 100 ratios.
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\80型号\\50减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\80型号\\50减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\80型号\\50减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\80型号\\50减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\80型号\\80减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\80型号\\80减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\80型号\\80减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\80型号\\80减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\80型号\\100减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\80型号\\100减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\80型号\\100减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\80型号\\100减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                // 90型号, twelve calls over three ratios; unlike the 2代电机 block, this block lists no
                // 50 or 80 ratio for the larger models that follow.
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\90型号\\50减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\90型号\\50减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\90型号\\50减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\90型号\\50减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\90型号\\80减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\90型号\\80减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\90型号\\80减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\90型号\\80减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\90型号\\100减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\90型号\\100减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\90型号\\100减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\90型号\\100减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                // 110型号 here covers only the 100 and 120 ratios, eight calls; there is no 50 or 80
                // entry for it under 3代电机 in folder 0.
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\110型号\\100减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\110型号\\100减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\110型号\\100减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\110型号\\100减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\110型号\\120减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\110型号\\120减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\110型号\\120减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\110型号\\120减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                // 142型号 likewise has only the 100 and 120 ratios, eight calls, and ends folder 0.
                // No 170型号 entry exists under 3代电机 in either folder.
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\142型号\\100减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\142型号\\100减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\142型号\\100减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\142型号\\100减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\142型号\\120减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\142型号\\120减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\142型号\\120减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0\\3代电机\\142型号\\120减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                // Folder 1 begins here and is sparser than folder 0: its 2代电机 block has 34 calls
                // and starts at 90型号, with no 70S, 70 or 80 entries. 90型号 lists only 单圈 folders,
                // 反装 then 正装 for each of the 50, 80 and 100 ratios, six calls.
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\90型号\\50减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\90型号\\50减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\90型号\\80减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\90型号\\80减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\90型号\\100减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\90型号\\100减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                // 110型号 in folder 1 uses all four ratios but only 单圈, two calls per ratio, eight
                // in all.
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\110型号\\50减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\110型号\\50减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\110型号\\80减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\110型号\\80减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\110型号\\100减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\110型号\\100减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\110型号\\120减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\110型号\\120减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                // 142型号 in folder 1 lists only the 50 and 120 ratios, 单圈 only, four calls; there
                // are no 80 or 100 entries for it here.
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\142型号\\50减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\142型号\\50减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\142型号\\120减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\142型号\\120减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                // 170型号 is the only folder 1 2代电机 model with 多圈 entries, 16 calls. The order
                // inside each ratio is 反装\单圈, 正装\单圈, 反装\多圈, 正装\多圈, which differs from the folder 0
                // order; it affects only which files are reached before an exception stops the
                // run.
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\170型号\\50减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\170型号\\50减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\170型号\\50减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\170型号\\50减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\170型号\\80减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\170型号\\80减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\170型号\\80减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\170型号\\80减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\170型号\\100减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\170型号\\100减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\170型号\\100减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\170型号\\100减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\170型号\\120减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\170型号\\120减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\170型号\\120减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\2代电机\\170型号\\120减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                // Folder 1, 3代电机 block: 34 calls. 70F型号 has the 50, 80 and 100 ratios with all
                // four combinations in the folder 0 order, twelve calls.
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70F型号\\50减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70F型号\\50减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70F型号\\50减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70F型号\\50减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70F型号\\80减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70F型号\\80减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70F型号\\80减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70F型号\\80减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70F型号\\100减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70F型号\\100减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70F型号\\100减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70F型号\\100减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                // 70型号, twelve calls, the same layout as 70F型号 above.
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70型号\\50减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70型号\\50减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70型号\\50减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70型号\\50减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70型号\\80减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70型号\\80减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70型号\\80减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70型号\\80减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70型号\\100减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70型号\\100减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70型号\\100减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\70型号\\100减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                // 80型号 in folder 1 lists only the 50减速比 folder, four calls.
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\80型号\\50减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\80型号\\50减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\80型号\\50减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\80型号\\50减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                // 90型号 lists only 50减速比 with 单圈, two calls, 反装 then 正装.
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\90型号\\50减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\90型号\\50减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                // 110型号 lists only the 120减速比 folder, four calls in the folder 0 order; unlike
                // folder 0, there is no 100减速比 entry for it here.
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\110型号\\120减速比\\反装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\110型号\\120减速比\\反装\\多圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\110型号\\120减速比\\正装\\单圈\\ConfigFile.xml", "Category");
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\1\\3代电机\\110型号\\120减速比\\正装\\多圈\\ConfigFile.xml", "Category");
                // The history file is the only path outside the numbered folders and sits directly
                // under QualityConfigFile\history. As the last call, it is reached only when all
                // 224 earlier calls returned without throwing, and any path added after it would
                // depend on the same condition.
                DeryptOrder2("CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\history\\ConfigFile.xml", "Category");

            }
            catch { }                               
        }
    }
}
