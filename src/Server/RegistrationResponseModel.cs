/*
 * Empty model used as the data type of a registration reply, so Newtonsoft.Json ignores any
 * payload fields by default.
 */
namespace ZalraVex.Server
{
    public class RegistrationResponseModel
    {
        public RegistrationResponseModel() { }
    }
}
