namespace RalvaRia.SyreMex.Windows.InteractionWindow.StudentAppraise
{
    /// <summary>Operation codes of the student appraisal (each constant holds its own name).</summary>
    public static partial class DsCodeConst
    {
        public const string GiveAlike_Teacher_ClassFun_InMobile = "GiveAlike_Teacher_ClassFun_InMobile";
        public const string GiveAlike_Teacher_ClassFun = "GiveAlike_Teacher_ClassFun";
        public const string GiveAlike_Teacher_GroupFun_InMobile = "GiveAlike_Teacher_GroupFun_InMobile";
        public const string GiveAlike_Teacher_GroupFun = "GiveAlike_Teacher_GroupFun";
        public const string GiveAlert_Teacher_ClassFun_InMobile = "GiveAlert_Teacher_ClassFun_InMobile";
        public const string GiveAlert_Teacher_ClassFun = "GiveAlert_Teacher_ClassFun";
        public const string GiveAlert_Teacher_GroupFun_InMobile = "GiveAlert_Teacher_GroupFun_InMobile";
        public const string GiveAlert_Teacher_GroupFun = "GiveAlert_Teacher_GroupFun";
        public const string SwitchStuMethod_Mobile = "SwitchStuMethod_Mobile";
        public const string SwitchStuMethod = "SwitchStuMethod";
        public const string SwitchGroupMethod_Mobile = "SwitchGroupMethod_Mobile";
        public const string SwitchGroupMethod = "SwitchGroupMethod";
    }
}
