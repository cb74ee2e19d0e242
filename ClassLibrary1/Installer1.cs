namespace ClassLibrary1
{
    using System.ComponentModel;
using System.Configuration.Install;


[RunInstaller(true)] public class Installer1 : Installer


{

        public override void Install(System.Collections.IDictionary stateSaver)


{


            base.Install(stateSaver);


            string launchFlag = this.Context.Parameters["name"];


            string installDir = this.Context.Parameters["dir"];


            if (launchFlag == "1")


            {


                System.Diagnostics.Process.Start(installDir + "RingMenuForOS.exe");


            }


}



        public override void Commit(System.Collections.IDictionary stateSaver)


{


            base.Commit(stateSaver);


}


}


}
