/*
 * Process-wide settings kept in static fields that start empty or false. Any code in the assembly
 * can read or overwrite them, so each value is whatever was assigned last.
 */
using System;

namespace UpdateModule
{
    class DsParam
    {
        public static String s_myExeName = "";
        public static String s_myExePath = "";
        public static String s_server = "";
        public static bool s_isCloud = false;
        public static String s_oss_down_url = "";
        public static String s_update_info = "";
        public static String s_config_path = "";
        public static String s_local_version = "";
        public static String s_net_buildcode ="";
        public static String s_net_version="";
        public static String s_product_id = "";
    }
}
