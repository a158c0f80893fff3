namespace VelvaRix.Interfaces
{
    /// <summary>
    /// 进度条工作进度改变
    /// </summary>
    /// <param name="total">总数(或进度条最大值)</param>
    /// <param name="value">当前值(表示工作进度)</param>
    public delegate void ChangeProgressBar(string total, double value);        //定义一个委托
    /// <summary>
    /// Like ChangeProgressBar, plus a json string passed with every progress report.
    /// </summary>
    public delegate void ChangeProgressBar1(string total, double value, string json);        //定义一个委托
}
