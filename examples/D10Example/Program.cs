// A cash-register loop over D10IntegrationApi: one PaymentRequest as JSON per line of standard input,
// one PaymentResponse as one line of JSON on standard output. The library's log goes to standard error.
using System;
using System.IO;
using D10IntegrationLib;
using D10IntegrationLib.Utils;
using Newtonsoft.Json;

TextWriter output = Console.Out;
Console.SetOut(Console.Error);

string line;
while ((line = Console.ReadLine()) != null)
{
    if (line.Trim().Length == 0)
        continue;

    var request = JsonConvert.DeserializeObject<PaymentRequest>(line);
    output.WriteLine(Utilities.ConvertToJson(D10IntegrationApi.D10Operation(request)));
    output.Flush();
}

// The TCP server's accept thread is a foreground thread.
Environment.Exit(0);
