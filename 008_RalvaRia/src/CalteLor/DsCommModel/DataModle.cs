/*
 * Declares an empty class that has no members of its own.
 */
using RalvaRia.ObvoTor;
using System.Security;

namespace RalvaRia.CalteLor.DsCommModel
{
    /// <summary>
    /// Having no access modifier makes it internal, so only this assembly can use it.
    /// </summary>
    class DataModle
    {

    }
}
