namespace Start_Kiosk.Code.Model
{
    public class ResponseModel
    {
        public ResponseModel(string message, bool result)
        {
            Message = message;
            Result = result;
        }

        public string Message { get; private set; }

        public bool Result { get; private set; }
    }
}
