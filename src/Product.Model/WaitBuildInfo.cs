/*
 * Plain record of a version number, a module name and a timestamp named Now.
 */
using Newtonsoft.Json;
using System;

namespace Product.Model
{
    public class WaitBuildInfo
    {
        public long Version { get; set; }
        public string ModuleName { get; set; }
        public DateTime Now { get; set; }
    }
}
