namespace RalvaRia.SyreMex.Business.TestBusiness
{
    /// <summary>Opens the in-class test windows for the teaching window (ShowClassTest).</summary>
    public partial class TestHandler
    {
    }
}
