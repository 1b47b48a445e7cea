/*
 * Scans an RPC client source for asynchronous method declarations and writes a NetworkAdapter
 * class with one forwarding wrapper per method. Main reads the input and a regex turns each
 * declaration into an M record of return type, name and raw parameter text. Build then emits the
 * class text, which is written as NetworkAdapter.cs beside the input file. Each wrapper repeats
 * the declaration and calls the same method on Network.RpcClient only while Network.IsReady.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;

public class NetworkServiceGenerator
{
    private void Main()
    {
        string filepath = @"E:\zentafen_client_publish\linux\client\Src\Assets\Client\Scripts\Transport\protocol\ZentafenRpc.cs";
        string code = File.ReadAllText(filepath);      

        // find methods.
        string regex = @"#endif[\s]+public (?<return>[\S]+) (?<method>[\S]+)\((?<params>[^\(\)]*)(, )*AsyncMethodCallback resultHandler\)\s";
        // A match needs "#endif", whitespace, then "public <return> <name>(" with a last parameter
        // "AsyncMethodCallback resultHandler". The greedy params group keeps the trailing comma
        // and space, so "string name, AsyncMethodCallback resultHandler" yields params "string
        // name, ".
        Regex  r = new Regex(regex);
        MatchCollection mc = r.Matches(code);
        List<M> ms = new List<M>();

        foreach (Match m in mc)
        {
            ms.Add(new M(m.Groups["return"].Value, m.Groups["method"].Value, m.Groups["params"].Value));
        }


        string ret = Build(ms);        
        File.WriteAllText(Path.Combine(Path.GetDirectoryName(filepath), "NetworkAdapter.cs"), ret);
    }

    private string Build(List<M> ms)
    {
        var sb = new StringBuilder();
        var tmpl = "using System;\nusing System.Collections.Generic;\nusing Thrift.Async;\n\npublic class NetworkAdapter\n{\n    private static NetworkAdapter _instance;\n    public static NetworkAdapter Instance\n    {\n        get\n        {\n            if (_instance == null)\n            {\n                _instance = new NetworkAdapter();\n            }\n            return _instance;\n        }\n    }";       

        sb.AppendLine(tmpl);

        foreach(var m in ms)
        {
            sb.Append("        public ");
            sb.Append(m.Return + " ");
            sb.Append(m.Method + "(");
            // Params already ends with its comma, so the callback parameter needs no separator.
            // With no other parameters, params is empty and only the callback remains.
            sb.AppendLine(m.Params + " AsyncMethodCallback resultHandler)");
            sb.AppendLine("        {");
            sb.AppendLine("            if(Network.IsReady)");
            sb.AppendLine("                Network.RpcClient." + m.Method +"(" + trimParamType(m.Params) + "  resultHandler);");
            sb.AppendLine("            return;");
            sb.AppendLine("        }");
            sb.AppendLine();
        }

        sb.AppendLine("}");

       
        return sb.ToString();
    }
   

    /// <summary>
    /// Each "type name," pair is replaced by its second part, so "string name, int id, " becomes
    /// "name, id, ". This keeps the commas the forwarded call needs before resultHandler.
    /// </summary>
    private string trimParamType(string pa)
    {
        var regex = @"([\S]+) ([\S]+[,]*)";
        var r = new Regex(regex);
        return r.Replace(pa, "$2");
    }

    private class M
    {
        public M(string r, string m, string p)
        {
            Return = r;
            Method = m;
            Params = p;
        }

        public string Return { get; set; }
        public string Method { get; set; }
        public string Params { get; set; }
    }
}
