/*
 * Keeps at most one cached object per type in static fields and hands it out on request. The
 * Get-style methods build their object on the first call, or on the first call after the matching
 * Close-style method has set the field back to null, and otherwise return the same object. A
 * caller that wants a fresh object must therefore call the matching Close first. GetOurTesting and
 * GetOur_Testing have no field of their own and use the Pos_For_OurTesting cache. At the end of
 * the class, four methods filter command codes: each upper-cases a code, takes the text before the
 * first '[' as its base name, and adds the code to the caller's list or dictionary only if that
 * base name is in FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.
 */
using System.Windows.Controls;
using PriveVel;
using System;
using LanleRia;

namespace CyleZo
{
    using System.Collections.Generic;

    /// <summary>
    /// Because the class is static, each cache field holds one object that every caller shares for
    /// the life of the process, until its Close method clears it.
    /// </summary>
    public static class RetrieveData
    {
        /// <summary>
        /// Built once, when the class is first used. Nothing here clears or replaces it, and
        /// because it is a public field any caller can read or reassign it directly.
        /// </summary>
        public static Status m_Status = new Status();

        /// <summary>
        /// It may hold the object taken from WindowStatus.instance rather than one built here.
        /// </summary>
        private static WindowStatus m_WindowStatus;
        #region WindowStatus
        public static WindowStatus GetWindowStatus()
        {
            if (m_WindowStatus == null)
            {
                // An existing WindowStatus.instance is used first, and a new object is built only
                // when instance is null. Example: if instance is set, that object is cached and
                // returned. Later calls keep returning it, even if instance changes, until
                // WindowStatusClose runs.
                m_WindowStatus = WindowStatus.instance ?? new WindowStatus();
            }
            return m_WindowStatus;
        }

        public static void WindowStatusClose()
        {
            // This clears only this cache's reference and leaves WindowStatus.instance alone. The
            // next GetWindowStatus can therefore pick up that same object again if instance still
            // holds it.
            m_WindowStatus = null;
        }

        #endregion

        #region Safety

        private static Safety m_Safety;

        public static Safety GetSafety()
        {
            if (m_Safety == null)
            {
                // The first call, or the first call after SafetyClose, builds a new object. No
                // state from the previous object carries over to it.
                m_Safety = new Safety();
            }
            return m_Safety;
        }

        public static void SafetyClose()
        {
            // This clears the reference only. The object is not closed or disposed here, so
            // whoever still holds it can keep using it.
            m_Safety = null;
        }

        #endregion

        #region MottorConfigure

        /// <summary>
        /// This follows the same lazy pattern as Safety: it is built on demand in
        /// GetMottorConfigure and dropped by MottorConfigureClose.
        /// </summary>
        private static MottorConfigure m_MottorConfigure;

        public static MottorConfigure GetMottorConfigure()
        {
            if (m_MottorConfigure == null)
            {
                m_MottorConfigure = new MottorConfigure();
            }
            return m_MottorConfigure;
        }

        public static void MottorConfigureClose()
        {
            m_MottorConfigure = null;
        }

        #endregion

        #region IOSetup

        private static IOSetup m_IOSetup;

        /// <summary>
        /// Two calls made without an IOSetupClose between them return the same object, so any
        /// changes a caller makes to it are seen by the next caller.
        /// </summary>
        public static IOSetup GetIOSetup()
        {
            if (m_IOSetup == null)
            {
                m_IOSetup = new IOSetup();
            }
            return m_IOSetup;
        }

        public static void IOSetupClose()
        {
            m_IOSetup = null;
        }

        #endregion

        #region TestMotion 
        private static TestMotion m_TestMotion;


        public static TestMotion GetTestMotion()
        {
            if (m_TestMotion == null)
            {
                m_TestMotion = new TestMotion();
            }
            return m_TestMotion;
        }

        /// <summary>
        /// This is the close partner of GetTestMotion. It clears m_TestMotion, so the next
        /// GetTestMotion builds a new object.
        /// </summary>
        public static void TestMotionPosClose()
        {
            m_TestMotion = null;
        }
        #endregion

        #region AssistPage4

        private static AssistPage4 m_AssistPage4;

        public static AssistPage4 GetAssistPage4()
        {
            if (m_AssistPage4 == null)
            {
                m_AssistPage4 = new AssistPage4();
            }
            return m_AssistPage4;
        }

        public static void AssistPage4Close()
        {
            m_AssistPage4 = null;
        }
        #endregion

        #region AssistPage5

        private static AssistPage5 m_AssistPage5;

        public static AssistPage5 GetAssistPage5()
        {
            if (m_AssistPage5 == null)
            {
                m_AssistPage5 = new AssistPage5();
            }
            return m_AssistPage5;
        }

        public static void AssistPage5Close()
        {
            m_AssistPage5 = null;
        }
        #endregion

        #region FastIO

        /// <summary>
        /// This cache is cleared by AssServiceDevice, not by a method named Close.
        /// </summary>
        private static ServiceDevice m_ServiceDevice;

        public static ServiceDevice GetServiceDevice()
        {
            if (m_ServiceDevice == null)
            {
                m_ServiceDevice = new ServiceDevice();
            }
            return m_ServiceDevice;
        }

        /// <summary>
        /// Partner of GetServiceDevice: after this runs, the next GetServiceDevice call builds a
        /// new object.
        /// </summary>
        public static void AssServiceDevice()
        {
            m_ServiceDevice = null;
        }

        #endregion

        #region PlanA
        private static PlanA m_PlanA;

        /// <summary>
        /// This does not always create an object. It returns the cached PlanA if there is one and
        /// builds one only on the first call or after ClosePlanA.
        /// </summary>
        public static PlanA CreatPlanA()
        {
            if (m_PlanA == null)
            {
                m_PlanA = new PlanA();
            }
            return m_PlanA;
        }

        public static void ClosePlanA()
        {
            m_PlanA = null;
        }

        #endregion

        /// <summary>
        /// The Pos_For_OurTesting window under its other name; it shares that window's cache, which
        /// the window clears itself when it closes.
        /// </summary>
        public static Pos_For_OurTesting GetOurTesting()
        {
            return GetPos_For_OurTesting();
        }

        public static void OurTestingClose()
        {
            // This clears m_Pos_For_OurTesting, which also resets what GetPos_For_OurTesting and
            // GetOur_Testing return.
            Pos_For_OurTestingClose();
        }

        private static Encoder m_Encoder;

        /// <summary>
        /// Same rule as the other getters. An Encoder built here stays cached until EncoderClose
        /// sets the field back to null.
        /// </summary>
        public static Encoder GetEncoder()
        {
            if (m_Encoder == null)
            {
                m_Encoder = new Encoder();
            }
            return m_Encoder;
        }
        public static void EncoderClose()
        {
            m_Encoder = null;
        }


        private static OperationMode m_OperationMode;

        /// <summary>
        /// The OperationMode object is shared by all callers until OperationModeClose clears it.
        /// </summary>
        public static OperationMode GetOperationMode()
        {
            if (m_OperationMode == null)
            {
                m_OperationMode = new OperationMode();
            }
            return m_OperationMode;
        }

        public static void OperationModeClose()
        {
            m_OperationMode = null;
        }


        #region PDPosition View
        private static PulseDirPosition m_PulseDirPosition;

        /// <summary>
        /// Returns the cached PulseDirPosition and builds one only when the field is null.
        /// </summary>
        public static PulseDirPosition GetPD()
        {
            if (m_PulseDirPosition == null)
            {
                m_PulseDirPosition = new PulseDirPosition();
            }
            return m_PulseDirPosition;
        }

        /// <summary>
        /// Despite the field-style name, this is the public close partner of GetPD and clears
        /// m_PulseDirPosition.
        /// </summary>
        public static void m_PDClose()
        {
            m_PulseDirPosition = null;
        }
        #endregion

        #region FenreRelPIDRegulatings
        private static FenreRelPIDRegulating m_FenreRelPIDRegulating;

        /// <summary>
        /// Another instance of the same get-or-build rule. Its partner FenreRelPIDRegulatingClose
        /// undoes the caching.
        /// </summary>
        public static FenreRelPIDRegulating GetFenreRelPIDRegulating()
        {
            if (m_FenreRelPIDRegulating == null)
            {
                m_FenreRelPIDRegulating = new FenreRelPIDRegulating();
            }
            return m_FenreRelPIDRegulating;
        }

        public static void FenreRelPIDRegulatingClose()
        {
            m_FenreRelPIDRegulating = null;
        }

        #endregion 

        private static SafePower m_SafePower;

        /// <summary>
        /// While m_SafePower is set, repeated calls hand back the same SafePower object.
        /// </summary>
        public static SafePower GetSafePower()
        {
            if (m_SafePower == null)
            {
                m_SafePower = new SafePower();
            }
            return m_SafePower;
        }
        public static void SafePowerClose()
        {
            m_SafePower = null;
        }

        private static ResetPos m_ResetPos;

        /// <summary>
        /// This method has the same name as its return type. It follows the same lazy rule as the
        /// others, written with an explicit else, and both branches return the cached field.
        /// </summary>
        public static ResetPos ResetPos()
        {
            if (m_ResetPos == null)
            {
                m_ResetPos = new ResetPos();
                return m_ResetPos;
            }
            else
                return m_ResetPos;

        }
        public static void ResetPosClose()
        {
            m_ResetPos = null;
        }

        #region Oscilloscope
        private static Oscilloscope m_Oscilloscope;

        /// <summary>
        /// Returns the cached Oscilloscope and builds one only when none is cached. CloseOsci is
        /// the matching reset.
        /// </summary>
        public static Oscilloscope Openosci()
        {
            if (m_Oscilloscope == null)
            {
                m_Oscilloscope = new Oscilloscope();
            }
            return m_Oscilloscope;
        }

        public static void CloseOsci()
        {
            m_Oscilloscope = null;
        }

        #endregion 

        #region SafePosition
        private static SafePos m_SafePos;

        /// <summary>
        /// The getter name says SafetyPos, but it caches a SafePos object, which is separate from
        /// the Safety cache above.
        /// </summary>
        public static SafePos GetSafetyPos()
        {
            if (m_SafePos == null)
            {
                m_SafePos = new SafePos();
            }
            return m_SafePos;
        }

        /// <summary>
        /// This is the partner of GetSafetyPos. It clears m_SafePos only and does not touch
        /// m_Safety.
        /// </summary>
        public static void SafePosPosClose()
        {
            m_SafePos = null;
        }
        #endregion

        #region SafetySpeed
        private static SafeSpeed m_SafeSpeed;

        /// <summary>
        /// SafeSpeed is cached on its own, so closing Safety or SafePos leaves this object cached.
        /// </summary>
        public static SafeSpeed GetSafeSpeed()
        {
            if (m_SafeSpeed == null)
            {
                m_SafeSpeed = new SafeSpeed();
            }
            return m_SafeSpeed;
        }

        public static void SafeSpeedClose()
        {
            m_SafeSpeed = null;
        }
        #endregion

        private static WriteDeveiceInfo m_WriteDeveiceInfo;

        /// <summary>
        /// Returns the cached WriteDeveiceInfo and builds one only on first use or after
        /// CloseWrite.
        /// </summary>
        public static WriteDeveiceInfo OpenWrite()
        {
            if (m_WriteDeveiceInfo == null)
            {
                m_WriteDeveiceInfo = new WriteDeveiceInfo();
            }
            return m_WriteDeveiceInfo;
        }

        public static void CloseWrite()
        {
            m_WriteDeveiceInfo = null;
        }

        #region Fault
        private static Fault m_Fault;

        /// <summary>
        /// This is the get half of the Fault pair, with FaultEnd as its close. Beyond building the
        /// object on first use, it does nothing else.
        /// </summary>
        public static Fault FaultStart()
        {
            if (m_Fault == null)
            {
                m_Fault = new Fault();
            }
            return m_Fault;
        }

        public static void FaultEnd()
        {
            m_Fault = null;
        }
        #endregion

        #region Parameters
        private static Parameters m_Parameters;

        /// <summary>
        /// Parameters and ParameterSet below use separate fields, so closing one leaves the other
        /// cached.
        /// </summary>
        public static Parameters GetParameters()
        {
            if (m_Parameters == null)
            {
                m_Parameters = new Parameters();
            }
            return m_Parameters;
        }

        public static void ParametersClose()
        {
            m_Parameters = null;
        }

        #endregion

        #region QualityTesting
        private static QualityTesting m_QualityTesting;

        /// <summary>
        /// The QualityTesting cache is separate from the Quality cache below, and each has its own
        /// close method.
        /// </summary>
        public static QualityTesting GetQualityTesting()
        {
            if (m_QualityTesting == null)
            {
                m_QualityTesting = new QualityTesting();
            }
            return m_QualityTesting;
        }

        public static void QualityTestingClose()
        {
            m_QualityTesting = null;
        }
        #endregion

        #region Quality
        private static Quality m_Quality;

        public static Quality GetQuality()
        {
            if (m_Quality == null)
            {
                m_Quality = new Quality();
            }
            return m_Quality;
        }

        public static void QualityClose()
        {
            m_Quality = null;
        }
        #endregion

        #region FixPage
        private static FixPage m_FixPage;

        public static FixPage GetFixPage()
        {
            if (m_FixPage == null)
            {
                m_FixPage = new FixPage();
            }
            return m_FixPage;
        }

        public static void FixPageClose()
        {
            m_FixPage = null;
        }
        #endregion

        #region ApiPost
        private static ApiPost m_ApiPost;

        /// <summary>
        /// Returns the cached ApiPost and builds one on first use. CloseAPI only drops the
        /// reference.
        /// </summary>
        public static ApiPost OpenAPI()
        {
            if (m_ApiPost == null)
            {
                m_ApiPost = new ApiPost();
            }
            return m_ApiPost;
        }

        public static void CloseAPI()
        {
            m_ApiPost = null;
        }
        #endregion

        #region Screw
        private static ScrewConfigure m_ScrewConfigure;

        /// <summary>
        /// Same get-or-build rule. ScrewConfigureClose resets it.
        /// </summary>
        public static ScrewConfigure GetScrewConfigure()
        {
            if (m_ScrewConfigure == null)
            {
                m_ScrewConfigure = new ScrewConfigure();
            }
            return m_ScrewConfigure;
        }

        public static void ScrewConfigureClose()
        {
            m_ScrewConfigure = null;
        }
        #endregion


        /// <summary>
        /// Same window and cache as GetOurTesting.
        /// </summary>
        public static Pos_For_OurTesting GetOur_Testing()
        {
            // Because this shares the cache with GetOurTesting and GetPos_For_OurTesting, all
            // three return the same object.
            return GetPos_For_OurTesting();
        }

        public static void Our_TestingClose()
        {
            // Calling this has the same effect as calling OurTestingClose or
            // Pos_For_OurTestingClose.
            Pos_For_OurTestingClose();
        }

        private static LoadTest m_LoadTest;

        /// <summary>
        /// Same rule as the other getters, written with an explicit else. CloseLoad is its reset.
        /// </summary>
        public static LoadTest LoadPage()
        {
            if (m_LoadTest == null)
            {
                m_LoadTest = new LoadTest();
                return m_LoadTest;
            }
            else
                return m_LoadTest;

        }
        public static void CloseLoad()
        {
            m_LoadTest = null;
        }

        #region Pos_For_OurTesting
        /// <summary>
        /// This one field backs three getters (GetPos_For_OurTesting, GetOurTesting and
        /// GetOur_Testing) and three close methods. Clearing it through any one of the close
        /// methods affects all three getters.
        /// </summary>
        private static Pos_For_OurTesting m_Pos_For_OurTesting;

        public static Pos_For_OurTesting GetPos_For_OurTesting()
        {
            if (m_Pos_For_OurTesting == null)
            {
                m_Pos_For_OurTesting = new Pos_For_OurTesting();
            }
            return m_Pos_For_OurTesting;
        }

        public static void Pos_For_OurTestingClose()
        {
            m_Pos_For_OurTesting = null;
        }

        #endregion

        #region Calibration
        private static Calibration m_Calibration;

        /// <summary>
        /// The Calibration object is cached until CalibrationClose sets the field back to null.
        /// </summary>
        public static Calibration GetCalibration()
        {
            if (m_Calibration == null)
            {
                m_Calibration = new Calibration();
            }
            return m_Calibration;
        }

        public static void CalibrationClose()
        {
            m_Calibration = null;
        }

        #endregion

        #region AssistAssistPage1
        private static AssistPage1 m_AssistPage1;

        /// <summary>
        /// AssistPage1 through AssistPage7 each have their own field, so closing one page's cache
        /// leaves the others untouched.
        /// </summary>
        public static AssistPage1 GetAssistPage1()
        {
            if (m_AssistPage1 == null)
            {
                m_AssistPage1 = new AssistPage1();
            }
            return m_AssistPage1;
        }

        public static void AssistPage1Close()
        {
            m_AssistPage1 = null;
        }

        #endregion

        #region AssistAssistPage2
        private static AssistPage2 m_AssistPage2;

        public static AssistPage2 GetAssistPage2()
        {
            if (m_AssistPage2 == null)
            {
                m_AssistPage2 = new AssistPage2();
            }
            return m_AssistPage2;
        }

        public static void AssistPage2Close()
        {
            m_AssistPage2 = null;
        }

        #endregion

        #region AssistAssistPage3
        private static AssistPage3 m_AssistPage3;

        public static AssistPage3 GetAssistPage3()
        {
            if (m_AssistPage3 == null)
            {
                m_AssistPage3 = new AssistPage3();
            }
            return m_AssistPage3;
        }

        public static void AssistPage3Close()
        {
            m_AssistPage3 = null;
        }

        #endregion

        private static AssistPage6 m_AssistPage6;

        /// <summary>
        /// AssistPage6 and AssistPage7 follow the same get-or-build and close pattern as the other
        /// AssistPage caches.
        /// </summary>
        public static AssistPage6 GetAssistPage6()
        {
            if (m_AssistPage6 == null)
            {
                m_AssistPage6 = new AssistPage6();
            }
            return m_AssistPage6;
        }

        public static void AssistPage6Close()
        {
            m_AssistPage6 = null;
        }

        private static AssistPage7 m_AssistPage7;

        public static AssistPage7 GetAssistPage7()
        {
            if (m_AssistPage7 == null)
            {
                m_AssistPage7 = new AssistPage7();
            }
            return m_AssistPage7;
        }

        public static void AssistPage7Close()
        {
            m_AssistPage7 = null;
        }

        #region DataRefresh

        private static DataRefresh m_DataRefresh;

        /// <summary>
        /// The DataRefresh object is shared by every caller until DataRefreshClose clears it.
        /// </summary>
        public static DataRefresh GetDataRefresh()
        {
            if (m_DataRefresh == null)
            {
                m_DataRefresh = new DataRefresh();
            }
            return m_DataRefresh;
        }

        public static void DataRefreshClose()
        {
            m_DataRefresh = null;
        }

        #endregion

        #region ErrorHistory
        private static ErrorHistory m_ErrorHistory;

        /// <summary>
        /// The ErrorHistory object is built on first request and reused after that.
        /// </summary>
        public static ErrorHistory GetErrorHistory()
        {
            if (m_ErrorHistory == null)
            {
                m_ErrorHistory = new ErrorHistory();
            }
            return m_ErrorHistory;
        }

        public static void ErrorHistoryClose()
        {
            m_ErrorHistory = null;
        }

        #endregion

        #region ParameterSet
        private static ParameterSet m_ParameterSet;

        public static ParameterSet GetParameterSet()
        {
            if (m_ParameterSet == null)
            {
                m_ParameterSet = new ParameterSet();
            }
            return m_ParameterSet;
        }

        public static void ParameterSetClose()
        {
            m_ParameterSet = null;
        }

        #endregion

        #region test
        private static Test m_Test;

        /// <summary>
        /// The Test object is cached like the others and reset by TestClose.
        /// </summary>
        public static Test GetTest()
        {
            if (m_Test == null)
            {
                m_Test = new Test();
            }
            return m_Test;
        }

        public static void TestClose()
        {
            m_Test = null;
        }
        #endregion

        #region WriteParameters_test
        private static WriteParameters_test m_WriteParameters_test;

        /// <summary>
        /// This caches a WriteParameters_test object. Its close method is the one named WriteClose,
        /// not CloseWrite, which clears the WriteDeveiceInfo cache instead.
        /// </summary>
        public static WriteParameters_test GetWrite_test()
        {
            if (m_WriteParameters_test == null)
            {
                m_WriteParameters_test = new WriteParameters_test();
            }
            return m_WriteParameters_test;
        }

        public static void WriteClose()
        {
            m_WriteParameters_test = null;
        }

        #endregion

        #region OPen
        private static ParametersView m_ParametersView;

        /// <summary>
        /// Returns the cached ParametersView and builds one only on first use or after ViewClose.
        /// </summary>
        public static ParametersView OpenView()
        {
            if (m_ParametersView == null)
            {
                m_ParametersView = new ParametersView();
            }
            return m_ParametersView;
        }

        public static void ViewClose()
        {
            m_ParametersView = null;
        }
        #endregion

        /// <summary>
        /// Adds code to commandsList only when its base name is a mnemonic in
        /// FenreRelControllerDataContainer.Instance.AllMessagesMnemonic. The base name is the text
        /// before the first '['. Example: "ab[3]" is upper-cased to "AB[3]" and checked as "AB"; if
        /// that passes, "AB[3]" is added, index included. The list is not checked for repeats, so
        /// calling twice with one code adds it twice.
        /// </summary>
        public static void CommandsListVision(string code, List<string> commandsList)
        {
            // Nothing is added until the mnemonic set exists. A null set is treated as no known
            // mnemonics, not as an error.
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic == null) return;
            // Codes in Parameter.specialParameter are skipped. This check runs on the code as
            // passed, before it is upper-cased.
            if (Parameter.specialParameter.Contains(code)) return;
            // ToUpper uses the current culture. The upper-cased form is what gets stored.
            code = code.ToUpper();
            int index = 0;
            string mnemonic = null;
            // Only the first '[' counts. Example: "AB[1][2]" has the base name "AB", and the full
            // "AB[1][2]" is what gets stored if it passes.
            if (code.Contains("["))
            {
                index = code.IndexOf("[");
                mnemonic = code.Substring(0, index);
            }
            else
            {
                // With no '[', the whole code is the base name. Example: "cd" is checked as "CD".
                mnemonic = code;
            }
            if(FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(mnemonic)) commandsList.Add(code);
        }

        /// <summary>
        /// Uses the same filtering as CommandsListVision but maps the upper-cased code to control
        /// in the caller's dictionary. Dictionary.Add throws ArgumentException for a key that is
        /// already there. Example: passing "ab[1]" and then "AB[1]" fails on the second call,
        /// because both become "AB[1]".
        /// </summary>
        public static void CommandsDictVision(string code,Control control, Dictionary<string,Control> commandStringToControl)
        {
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic == null) return;
            if (Parameter.specialParameter.Contains(code)) return;
            code = code.ToUpper();
            int index = 0;
            string mnemonic = null;
            if(code.Contains("["))
            {
                index = code.IndexOf("[");
                mnemonic = code.Substring(0,index);
            }
            else
            {
                mnemonic = code;
            }
            // Only the key is upper-cased. The control is stored exactly as passed.
            if(FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(mnemonic)) commandStringToControl.Add(code, control);
        }

        /// <summary>
        /// Like CommandsListVision but without the Parameter.specialParameter check. Special codes
        /// are therefore added too when their base name is a known mnemonic.
        /// </summary>
        public static void TestListVision(string code, List<string> commandsList)
        {
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic == null) return;
            code = code.ToUpper();
            int index = 0;
            string mnemonic = null;
            if (code.Contains("["))
            {
                index = code.IndexOf("[");
                mnemonic = code.Substring(0, index);
            }
            else
            {
                mnemonic = code;
            }
            if(FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(mnemonic)) commandsList.Add(code);
        }

        /// <summary>
        /// The string-valued counterpart of CommandsDictVision, also without the special-parameter
        /// skip. A repeated upper-cased code makes Dictionary.Add throw, just as it does there.
        /// </summary>
        public static void TestDictVision(string code,string value, Dictionary<string, string> commandStringToString)
        {
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic == null) return;
            code = code.ToUpper();
            int index = 0;
            string mnemonic = null;
            if(code.Contains("["))
            {
                index = code.IndexOf("[");
                mnemonic = code.Substring(0,index);
            }
            else
            {
                mnemonic = code;
            }
            // The value is stored unchanged. Only the code key is upper-cased before the mnemonic
            // check and the insert.
            if(FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(mnemonic)) commandStringToString.Add(code,value);
        }
        #region ProductInformation
        private static ProductInformation m_ProductInformation;

        /// <summary>
        /// The last cache in the class follows the same get-or-build rule. ProductInformationClose
        /// resets it.
        /// </summary>
        public static ProductInformation GetProductInformation()
        {
            if (m_ProductInformation == null)
            {
                m_ProductInformation = new ProductInformation();
            }
            return m_ProductInformation;
        }

        public static void ProductInformationClose()
        {
            m_ProductInformation = null;
        }
        #endregion
    }
}
