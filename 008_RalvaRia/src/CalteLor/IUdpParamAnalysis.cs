namespace RalvaRia.CalteLor
{
    /// <summary>A window that takes the argument text a second start or a web link hands over.</summary>
    public interface IUdpParamAnalysis
    {
        void Analysis(string text);
    }
}
