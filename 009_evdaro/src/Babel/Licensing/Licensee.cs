namespace Babel.Licensing
{
    /// <summary>
    /// The licensee of a licence file; every field is optional.
    /// </summary>
    internal class Licensee
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Country { get; set; }
        public string Company { get; set; }
        public string Email { get; set; }
        public byte[] Data { get; set; }

        public string OrganisationUnit { get; set; }

        // The licence builder sets the fields under these names.
        public string EmailAddress { get => Email; set => Email = value; }
        public string Organisation { get => Company; set => Company = value; }
        public byte[] Key { get => Data; set => Data = value; }

        public Licensee()
        {
        }

        public Licensee(Licensee other)
        {
            Id = other.Id;
            Name = other.Name;
            Country = other.Country;
            Company = other.Company;
            Email = other.Email;
            Data = (byte[])other.Data?.Clone();
            OrganisationUnit = other.OrganisationUnit;
        }

        // The binary licence reader sets the fields under these names.
        internal string mto { set => Id = value; }
        internal string mtr { set => Country = value; }
        internal string mtp { set => Company = value; }
        internal string mtq { set => Email = value; }
        internal byte[] mts { set => Data = value; }
    }
}
