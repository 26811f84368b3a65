/*
 * Holds one row of five int properties, each 0 until set, with no checks on the values.
 */
using GalsaTo.BusinessLayer;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.FileSystemGlobbing.Internal;

public class enquirytyperights
{
    public int id { get; set; }
    public int userid { get; set; }
    public int categoryid { get; set; }
    public int coid { get; set; }
    public int boid { get; set; }
}
