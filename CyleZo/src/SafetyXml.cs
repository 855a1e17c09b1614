/*
 * Five plain record classes whose public get/set properties hold readings, with no logic of their
 * own and nothing here that fills or reads them. Every class has two free-text fields, Error1 and
 * Error2. Every class except SavePCBA carries the string SNID.
 */
using System.Xml.Serialization;
using System.Windows.Controls;
using PriveVel;

namespace CyleZo
{
    /// <summary>
    /// The only record carrying PCBAID instead of SNID; its StaticPower and FirmVer match
    /// SaveFirst's fields in name and type.
    /// </summary>
    internal class SavePCBA
    {
        public string PCBAID { get; set; }
        public int FirmVer { get; set; }
        public float StaticPower { get; set; }
        public string Error1 { get; set; }
        public string Error2 { get; set; }
    }
    /// <summary>
    /// The widest record, with twenty-three properties: mostly float and int readings, plus SNID
    /// and the two error strings.
    /// </summary>
    internal class SaveFirst
    {
        public float StaticPower { get; set; }
        public int FirmVer { get; set; }
        public float Coder_PositiveErr { get; set; }
        public float Coder_NegativeErr { get; set; }
        public float Codedisc_PositiveErr { get; set; }
        public float Codedisc_NegativeErr { get; set; }
        public int EleAngOffset { get; set; }
        public float MotorPower1 { get; set; }
        public float MotorCurr1 { get; set; }
        public int ReducerTemp { get; set; }
        public float MotorPower2 { get; set; }
        public float MotorCurr2 { get; set; }
        public int PPCurr { get; set; }
        public float BrakeCurr1 { get; set; }
        public int BrakeCrit1 { get; set; }
        public float BrakeCurr2 { get; set; }
        public int BrakeCrit2 { get; set; }
        public int MoudleCalib_FW { get; set; }
        public int MoudleCalib_BW { get; set; }
        public int MoudleBacklash { get; set; }
        public string SNID { get; set; }
        public string Error1 { get; set; }
        public string Error2 { get; set; }
    }
    /// <summary>
    /// Holds four float and four int readings besides SNID and the error strings.
    /// </summary>
    internal class SaveLoad
    {
        public string SNID { get; set; }
        public float MotorFWCurr { get; set; }
        public float MotorBWCurr { get; set; }
        public float CoderOsci { get; set; }
        public float CoderBeat { get; set; }
        public int MotorOffTemp { get; set; }
        public int BrakeTest { get; set; }
        public int TransPrec { get; set; }
        public int DeformMotor { get; set; }
        public string Error1 { get; set; }
        public string Error2 { get; set; }
    }

    /// <summary>
    /// Holds two int values besides SNID and the error strings.
    /// </summary>
    internal class SaveBrake
    {
        public string SNID { get; set; }
        public int CurrZero { get; set; }
        public int SetupBrake { get; set; }
        public string Error1 { get; set; }
        public string Error2 { get; set; }
    }

    /// <summary>
    /// Like SaveBrake in size, but its first value, BrakeCrit, is a float.
    /// </summary>
    internal class SavePro
    {
        public string SNID { get; set; }
        public float BrakeCrit { get; set; }
        public int ModuleTemp { get; set; }
        public string Error1 { get; set; }
        public string Error2 { get; set; }
    }
}
