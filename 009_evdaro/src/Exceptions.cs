/*
 * Four exception types for licensing failures; each has only a parameterless constructor, so each
 * carries the default exception message.
 */
using System;

class LicensingException : Exception
{
    public LicensingException()
    {

    }
}

class LicenseStateException : Exception
{
    public LicenseStateException()
    {

    }
}

class LicenseAccessException : Exception
{
    public LicenseAccessException()
    {

    }
}

class LicenseLoadException : Exception
{
    public LicenseLoadException()
    {

    }
}
