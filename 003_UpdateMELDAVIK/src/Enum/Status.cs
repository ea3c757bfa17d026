/*
 * The status of an update operation, stored as a byte in BaseOperation.Status and ViewOperation.status.
 */
namespace UpdateMELDAVIK.Enum
{
    public enum Status : byte
    {
        //Ожидает выполнения.
        Waiting = 0,
        //Выполняется.
        InProgress = 1,
        //Выполнена.
        Finished = 2,
        //Выполнена с ошибками.
        OperationWithErrors = 3,
        //Пропущена по условию.
        Skipped = 4,
        //Ошибка, установка прекращается.
        Error = 5
    }
}
