/*
 * Carries a call's outcome as a success flag, an error list and a typed payload, and also holds
 * country, city and country-code strings.
 */
using UnityEngine;
public class DataTransfer<T>
{
    public DataTransfer()
    {
        IsSuccess = true;
    }
    public bool IsSuccess { get; set; }
    public string[] Errors { get; set; }
    public T Data { get; set; }
    public DataTransfer<T> GetDataTransferObj<T>(string[] Errors, T Data)
    {
        // A null payload or at least one error gives a failed result with default data.
        if (Data == null || Errors.Length > 0)
        {
            return new DataTransfer<T>() { IsSuccess = false, Errors = Errors, Data = default(T) };
        }
        return new DataTransfer<T>() { IsSuccess = true, Errors = null, Data = Data };
    }
}
public class GeoData
{
    public string Country { get; set; }
    public string City { get; set; }
    public string CountryCode { get; set; }
}
