/*
 * Reads a router address, login, password and rule id range from the command line, then opens a
 * telnet session to the router and deletes firewall rule entries one id at a time. Main starts
 * from defaults, overrides them from flags and passes everything to DeleteFwRange. DeleteFwRange
 * logs in by matching prompts and sends one delete command per id, waiting for the shell prompt
 * between commands.
 */
using System;
using System.Linq;
using System.Net;

namespace bboxDeleteFwEntries
{
    class Program
    {
        static void Main(string[] args)
        {
            string hint = "Usage:" +
                Environment.NewLine +
                "bbox_fw_delete_id -i [bbox_ip] -l [login_name] -p [password] -s [start_id] -e [end_id]" +
                Environment.NewLine +
                "default ip = 192.168.1.1" +
                Environment.NewLine +
                "default login = admin" +
                Environment.NewLine +
                "default password = BGCVDSL2";

            string  login = "admin",
                    pwd = "BGCVDSL2";

            IPAddress bBoxIpAddress = new IPAddress(new byte[] { 192, 168, 1, 1 });

            int startRange = -1,
                endRange = -1;

            try
            {
                // Each flag takes the next argument through ++i, so a flag with no value throws
                // and ends in the usage text; unrecognized arguments fall through the switch and
                // are ignored.
                for (int i = 0; i < args.Count(); i++)
                {
                    switch (args[i])
                    {
                        case "-i":
                            // Only the first four dot-separated parts are read; fewer parts, or a
                            // part that is not a number from 0 to 255, makes the parse throw.
                            string[] ipParts = args[++i].Split(new char[] { '.' });
                            byte[] bytes = new byte[]
                            {
                                byte.Parse(ipParts[0]),
                                byte.Parse(ipParts[1]),
                                byte.Parse(ipParts[2]),
                                byte.Parse(ipParts[3])
                            };
                            bBoxIpAddress = new IPAddress(bytes);
                            break;
                        case "-l":
                            login = args[++i];
                            break;
                        case "-p":
                            pwd = args[++i];
                            break;
                        case "-s":
                            startRange = int.Parse(args[++i]);
                            break;
                        case "-e":
                            endRange = int.Parse(args[++i]);
                            break;
                    }
                }

                // Both -s and -e are required, because -1 marks them as unset.
                if(startRange < 0 || endRange < 0)
                {
                    Console.WriteLine(hint);
                    return;
                }                

                DeleteFwRange(bBoxIpAddress, login, pwd, startRange, endRange);
            }
            catch (Exception)
            {
                Console.WriteLine(hint);
            }
        }

        public static void DeleteFwRange(IPAddress bBoxIpAddress, string login, string pwd, int startRange, int endRange)
        {
            using (TelnetExpect.TelnetStream telnetStream = TelnetExpect.TelnetStream.Connect(bBoxIpAddress))
            {
                telnetStream.SetRemoteMode(TelnetExpect.TelnetOption.Echo, false);
                var expector = new TelnetExpect.Expector(telnetStream);

                expector.Expect("login:");
                expector.SendLine(login);

                expector.Expect("Password:");
                expector.SendLine(pwd);

                // The shell prompt includes the login name, so it is rebuilt from the same login
                // that was sent.
                expector.Expect(string.Format("[{0} @ home]$", login));

                // Ids are deleted from endRange down to startRange, so -s 3 -e 5 sends 5, 4, 3; if
                // start exceeds end, the session logs in and deletes nothing.
                for (int i = endRange; i >= startRange; i--)
                {
                    expector.SendLine(string.Format("rg_conf_del /fw/rule/loc_srv/{0}", i));

                    // Waiting for the prompt before the next command means each delete has
                    // completed before the next one is sent.
                    expector.Expect(string.Format("[{0} @ home]$", login));
                }
            }
        }

    }

}
