/*
 * Plain data holder with public fields: a FromWebModel, its signature (empty by default), a save
 * path and two flags.
 */
using System.Windows;
using RalvaRia.Entities;

namespace RalvaRia.ObvoTor
{
    public class StaticWebModel
    {
        public bool showLoginWindow;
        public bool downfile;
        public FromWebModel model;
        public string signature = "";
        public string savepath;
    }
}
