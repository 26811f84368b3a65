/*
 * Holds one license record as six string properties. validtill is plain text, so expiry is not
 * parsed or compared here.
 */
using GalsaTo.BusinessLayer;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.FileSystemGlobbing.Internal;

public class licensemodel
{
    public string id { get; set; }
    public string licensetype { get; set; }
    public string licenseno { get; set; }
    public string validtill { get; set; }
    public string authentication { get; set; }
    public string isactive { get; set; }

}
