// Stand-in for the phone: starts MyDIY and reads commands from standard input (see README).
using MyDIY.Host;

var driver = new Driver { Output = Console.WriteLine };
var pageName = args.SkipWhile(a => a != "--page").Skip(1).FirstOrDefault();
var type = typeof(MyDIY.OutilsPage).Assembly.GetType("MyDIY." + pageName)!;
driver.Show((Microsoft.Maui.Controls.Page)Activator.CreateInstance(type)!);
string? line;
while ((line = Console.ReadLine()) != null) driver.Run(line);
