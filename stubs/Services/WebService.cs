// Stand-in for the sign-in and account web service: in process, no network; accounts and registered devices are kept in a JSON file in persistentDataPath, and each answer comes on the next frame, as a web call's would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>The calls the web service serves.</summary>
public enum ServerRequest
{
    RegisterUser,
    LogIn,
    ForgotPassword,
    RegisterDevice,
    UpdateUser
}

/// <summary>The service's error codes (−1, a communication error, is the client's own and none of these).</summary>
public enum ErrorCodes
{
    NONE = 0,
    INVALID_REQUEST = 1,
    INVALID_APP = 2,
    CUSTOMER_NOT_AVAILABLE = 3,
    DEVICE_ALREADY_REGISTERED = 4,
    DEVICE_ALREADY_REGISTERED_SAME_USER = 5,
    DEVICE_ALREADY_REGISTERED_DIFFERENT_USER = 6,
    ESN_NOT_VALID = 7,
    WRONG_CREDENTIALS = 8,
    EMAIL_ALREADY_REGISTERED = 9,
    EMAIL_NOT_FOUND = 10
}

/// <summary>The answer to one call; Data is read only when Success is true.</summary>
public class WebServiceResponse
{
    public bool Success;
    public int Code;
    public JSONObject Data;
}

public static class WebService
{
    const string AccountsFile = "accounts.json";
    const string ProductSku = "DALVIRELACTIVATE";

    static readonly List<Coroutine> pending = new List<Coroutine>();

    static WebService() { Host.OnReset += pending.Clear; }

    /// <summary>Sends a request; the callback runs once, with the answer, on the next frame.</summary>
    public static void CallWebService(ServerRequest type, Dictionary<string, string> args, Action<WebServiceResponse> callback)
    {
        var response = Answer(type, args ?? new Dictionary<string, string>());
        pending.RemoveAll(c => c.done);
        pending.Add(Host.StartCoroutine(null, Deliver(response, callback)));
    }

    /// <summary>Ends the web session: answers still on their way are dropped.</summary>
    public static void Reset()
    {
        foreach (var c in pending) Host.StopCoroutine(c);
        pending.Clear();
    }

    static IEnumerator Deliver(WebServiceResponse response, Action<WebServiceResponse> callback)
    {
        yield return null;
        if (callback != null) callback(response);
    }

    // ---------------------------------------------------------------- the server side

    static WebServiceResponse Answer(ServerRequest type, Dictionary<string, string> args)
    {
        var store = Load();
        WebServiceResponse response;
        switch (type)
        {
            case ServerRequest.RegisterUser: response = RegisterUser(store, args); break;
            case ServerRequest.LogIn: response = LogIn(store, args); break;
            case ServerRequest.ForgotPassword: response = ForgotPassword(store, args); break;
            case ServerRequest.RegisterDevice: response = RegisterDevice(store, args); break;
            case ServerRequest.UpdateUser: response = UpdateUser(store, args); break;
            default: response = Error(ErrorCodes.INVALID_REQUEST); break;
        }
        if (response.Success) Save(store);
        return response;
    }

    static WebServiceResponse RegisterUser(JObject store, Dictionary<string, string> args)
    {
        string email = Arg(args, "email"), password = Arg(args, "password");
        if (email == "" || password == "") return Error(ErrorCodes.INVALID_REQUEST);
        if (FindByEmail(store, email) != null) return Error(ErrorCodes.EMAIL_ALREADY_REGISTERED);

        var accounts = (JArray)store["accounts"];
        int id = accounts.Select(a => (int)a["id"]).DefaultIfEmpty(0).Max() + 1;
        var account = new JObject { ["id"] = id, ["password"] = Hash(password), ["status"] = "" };
        foreach (var pair in args.Where(p => p.Key != "id" && p.Key != "password" && p.Key != "status"))
            account[pair.Key] = pair.Value ?? "";
        accounts.Add(account);
        return Ok(UserRecord(account));
    }

    static WebServiceResponse LogIn(JObject store, Dictionary<string, string> args)
    {
        var account = FindByEmail(store, Arg(args, "username"));
        if (account == null || (string)account["password"] != Hash(Arg(args, "password"))) return Error(ErrorCodes.WRONG_CREDENTIALS);
        return Ok(UserRecord(account));
    }

    static WebServiceResponse ForgotPassword(JObject store, Dictionary<string, string> args)
    {
        var account = FindByEmail(store, Arg(args, "email"));
        if (account == null) return Error(ErrorCodes.EMAIL_NOT_FOUND);
        // No mail leaves this stand-in; the account is left as it is.
        Debug.Log("WebService: password reset sent to " + account["email"]);
        return Ok(new JSONObject());
    }

    static WebServiceResponse RegisterDevice(JObject store, Dictionary<string, string> args)
    {
        if (Arg(args, "dev") == "" || Arg(args, "sku") != ProductSku) return Error(ErrorCodes.INVALID_APP);
        int customerId;
        if (!int.TryParse(Arg(args, "customerid"), out customerId) || FindById(store, customerId) == null)
            return Error(ErrorCodes.CUSTOMER_NOT_AVAILABLE);
        // The records know every serial number made of letters and digits.
        string esn = Arg(args, "esn").ToUpperInvariant();
        if (esn == "" || !esn.All(char.IsLetterOrDigit)) return Error(ErrorCodes.ESN_NOT_VALID);

        var devices = (JObject)store["devices"];
        var owner = devices[esn];
        if (owner != null)
            return Error((int)owner == customerId ? ErrorCodes.DEVICE_ALREADY_REGISTERED_SAME_USER : ErrorCodes.DEVICE_ALREADY_REGISTERED_DIFFERENT_USER);

        devices[esn] = customerId;
        var data = new JSONObject();
        data.AddField("customerid", customerId);
        data.AddField("esn", esn);
        return Ok(data);
    }

    static WebServiceResponse UpdateUser(JObject store, Dictionary<string, string> args)
    {
        int id;
        var account = int.TryParse(Arg(args, "id"), out id) ? FindById(store, id) : null;
        if (account == null) return Error(ErrorCodes.CUSTOMER_NOT_AVAILABLE);
        foreach (var pair in args.Where(p => p.Key != "id" && p.Key != "password"))
            account[pair.Key] = pair.Value ?? "";
        return Ok(UserRecord(account));
    }

    // ---------------------------------------------------------------- records

    /// <summary>The user record the service answers: id, email, names, handedness and status.</summary>
    static JSONObject UserRecord(JObject account)
    {
        var data = new JSONObject();
        data.AddField("id", (int)account["id"]);
        data.AddField("email", Text(account, "email"));
        data.AddField("firstname", Text(account, "firstname"));
        data.AddField("lastname", Text(account, "lastname"));
        data.AddField("lefthanded", string.Equals(Text(account, "lefthanded"), "true", StringComparison.OrdinalIgnoreCase));
        data.AddField("status", Text(account, "status"));
        return data;
    }

    static JObject FindByEmail(JObject store, string email)
    {
        return store["accounts"].Cast<JObject>().FirstOrDefault(a => string.Equals(Text(a, "email"), email.Trim(), StringComparison.OrdinalIgnoreCase));
    }

    static JObject FindById(JObject store, int id)
    {
        return store["accounts"].Cast<JObject>().FirstOrDefault(a => (int)a["id"] == id);
    }

    static string Text(JObject account, string key) { return (string)account[key] ?? ""; }

    static string Arg(Dictionary<string, string> args, string key)
    {
        string value;
        return args.TryGetValue(key, out value) && value != null ? value : "";
    }

    static string Hash(string password)
    {
        return Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(password)));
    }

    static WebServiceResponse Ok(JSONObject data) { return new WebServiceResponse { Success = true, Code = (int)ErrorCodes.NONE, Data = data }; }
    static WebServiceResponse Error(ErrorCodes code) { return new WebServiceResponse { Success = false, Code = (int)code }; }

    static string FilePath { get { return Path.Combine(Application.persistentDataPath, AccountsFile); } }

    static JObject Load()
    {
        var store = File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject();
        if (store["accounts"] == null) store["accounts"] = new JArray();
        if (store["devices"] == null) store["devices"] = new JObject();
        return store;
    }

    static void Save(JObject store) { File.WriteAllText(FilePath, store.ToString()); }
}
