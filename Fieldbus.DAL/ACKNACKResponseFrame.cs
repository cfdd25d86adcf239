/*
 * Plain holder for an ACKNACK response: command id, error code, progress count and module
 * location.
 */
namespace Fieldbus.DAL
{
    using Fieldbus.DAL.Constants;
  public class ACKNACKResponseFrame
{
    public Enums.CMDID CmdId { get; set; }//1byte

    public int ErrorCode { get; set; }// 2bytes

    public int ProgressCount { get; set; }

    public int ModuleLocation { get; set; }
    }
}
