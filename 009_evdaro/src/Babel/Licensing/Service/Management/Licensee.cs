/*
 * Plain record of a licensee's name, email, company and address, all strings that default to null.
 */
using Babel.Licensing.Service.Management;
namespace Babel.Licensing.Service.Management
{
    internal class Licensee
    {
        public string Name { get; set; }
        public string Email { get; set; }
        public string Company { get; set; }
        public string Address { get; set; }
    }
}
