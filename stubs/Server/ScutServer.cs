// Stand-in for the Scut game server and the OSS bucket, on the address of MHConstant.mOSS_URL:
// a POST is a Scut request (4-byte head length, RequestHead, body) answered with the response message;
// a GET returns the bundle file of that name from the first of the given folders that holds it, or 404.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using DalmeVan.Pack;

public class ScutServer
{
    HttpListener mListener = new HttpListener();
    string[] mFolders;

    // Folders to serve bundles from; with none given, the bucket beside the program.
    public static void Main(string[] _args)
    {
        new ScutServer(_args.Length > 0 ? _args : new[] { Path.Combine(AppContext.BaseDirectory, "bucket") });
        Console.WriteLine("Scut/OSS stand-in on " + MHConstant.mOSS_URL);
        Thread.Sleep(Timeout.Infinite);
    }

    public ScutServer(string[] _folders)
    {
        mFolders = _folders;
        mListener.Prefixes.Add(MHConstant.mOSS_URL);
        mListener.Start();
        Task.Run(listen);
    }

    public void stop()
    {
        mListener.Close();
    }

    async Task listen()
    {
        while (mListener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await mListener.GetContextAsync();
            }
            catch (Exception)
            {
                return;
            }
            byte[] answer = context.Request.HttpMethod == "POST" ? answerScut(context.Request.InputStream) : readBundle(context.Request.Url.AbsolutePath);
            if (answer == null)
            {
                context.Response.StatusCode = 404;
            }
            else
            {
                context.Response.OutputStream.Write(answer);
            }
            context.Response.Close();
        }
    }

    byte[] answerScut(Stream _input)
    {
        MemoryStream stream = new MemoryStream();
        _input.CopyTo(stream);
        byte[] data = stream.ToArray();
        int headLength = MHTool.byteArrayToInt(data);
        RequestHead head = MHTool.protobufDecode<RequestHead>(data[4..(4 + headLength)]);
        if (head.ActionId != HttpRequestID.mREQUEST_TEST_ID)
        {
            return null;
        }
        RequestTest request = MHTool.protobufDecode<RequestTest>(data[(4 + headLength)..]);
        return MHTool.protobufEncode(new ResponseTest { TestResponse = "Scut received: " + request.TestRequest });
    }

    byte[] readBundle(string _path)
    {
        string file = mFolders.Select(_folder => Path.Combine(_folder, Path.GetFileName(_path))).FirstOrDefault(File.Exists);
        return file == null ? null : File.ReadAllBytes(file);
    }
}
