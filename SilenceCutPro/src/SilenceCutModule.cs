/*
 * The start of the extension. VEGAS loads this module from the DLL, lists its one command under
 * Tools > Extensions and opens StudioForm when it is picked. The window lives on the thread VEGAS
 * invokes the command on, so the host delegate runs timeline work there and at once.
 */
using System.Collections;
using System.Threading.Tasks;
using ScriptPortal.Vegas;

public class SilenceCutModule : ICustomCommandModule {
    private Vegas vegas;
    public void InitializeModule(Vegas v){vegas=v;}
    public ICollection GetCustomCommands(){CustomCommand command=new CustomCommand(CommandCategory.Tools,"DalvoLor Silence Cut Pro");command.Invoked+=(s,e)=>new StudioForm(vegas,null,work=>{work();return Task.FromResult(true);}).Show();return new[]{command};}
}
