// The phone stand-in (stubs/Phone): Android can't be had here, so this console program does the
// platform's part for the app: it starts it, shows its screen as text and takes the user's taps as
// typed commands, one a line on standard input.
using Phone;

using var phone = new Phone.Phone();
Console.Write(phone.Start());
string line;
while ((line = Console.ReadLine()) != null)
{
    if (line.Trim() == "")
        continue;
    if (line.Trim() == "quit")
        break;
    Console.WriteLine($"> {line.Trim()}");
    Console.Write(phone.Do(line.Trim()));
}
