/// <summary>
/// Name and value pair, both strings, for one report parameter.
/// </summary>
public class reportparam
    {
    public string name { get; set; }
    public string value { get; set; }
    }
