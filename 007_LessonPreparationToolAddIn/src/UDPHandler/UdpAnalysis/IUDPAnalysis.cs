using LessonPreparationToolAddIn.Model.Login;

namespace LessonPreparationToolAddIn.UDPHandler.UdpAnalysis
{
    /// <summary>What the UDP dispatcher hands an incoming resource or courseware command to.</summary>
    interface IUDPAnalysis
    {
        void Analysis(string param);
        void SZAnalysis(string param);
        void AnalysisTeachTool(string param);
        void AnalysisTeachToolModel(LoginModelWithID loginModel);
    }
}
