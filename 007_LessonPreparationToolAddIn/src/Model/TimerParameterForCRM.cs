/*
 * Carries a product list, a flag and an integer type; their setters are internal, so only code in
 * this assembly can assign them.
 */
using LessonPreparationToolAddIn.Model.Login;
using System;
using System.Collections.Generic;
namespace LessonPreparationToolAddIn.Model
{
    public class TimerParameterForCRM
    {
        /// <summary>
        /// 当前产品名称
        /// </summary>
        public List<ProductList> ProductList { get; internal set; }
        public bool Flag { get; internal set; }
        public int Type { get; internal set; }
    }
}
