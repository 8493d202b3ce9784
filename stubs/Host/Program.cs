// Stand-in for the phone: starts MyDIY through MauiProgram and reads commands from standard input (see README).
using MyDIY.Host;

var driver = new Driver { Output = Console.WriteLine };
driver.Start(MyDIY.MauiProgram.CreateMauiApp);
string? line;
while ((line = Console.ReadLine()) != null) driver.Run(line);
