/*
 * Base for DTOs that fill themselves from a ReadDataResponseFrame's binary data.
 */
namespace Fieldbus.DAL.DTO
{
    public abstract class BaseDTO
    {
        public abstract void ParseBinaryData(ReadDataResponseFrame receivedData);
    }
}
