// Stands in for the network between the game and its servers: an HTTP proxy on 127.0.0.1 that the game reaches
// through http_proxy and https_proxy, answering every request itself (Server.Answer). https comes through CONNECT
// and is met with a certificate for the host, signed by a certificate authority made at start and written to
// ca.crt in the data folder (the game's SSL_CERT_FILE).
// Usage: GameServer PORT DATA_DIR (PORT 0 takes a free one); prints "listening on 127.0.0.1:PORT" when ready.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

public static class Proxy
{
	static X509Certificate2 authority;
	static readonly Dictionary<string, X509Certificate2> certificates = new Dictionary<string, X509Certificate2>();

	public static void Main(string[] args)
	{
		Server.Open(args[1]);
		// The authority is kept in the data folder, so a restarted server is trusted as before.
		string keep = Path.Combine(Server.data, "ca.pfx");
		authority = File.Exists(keep) ? X509CertificateLoader.LoadPkcs12FromFile(keep, null) : MakeCertificate("Game server stand-in CA", null);
		File.WriteAllBytes(keep, authority.Export(X509ContentType.Pkcs12));
		File.WriteAllText(Path.Combine(Server.data, "ca.crt"), authority.ExportCertificatePem());

		TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
		listener.Start();
		Console.WriteLine("listening on 127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
		while (true)
		{
			TcpClient client = listener.AcceptTcpClient();
			new Thread(() => Serve(client)) { IsBackground = true }.Start();
		}
	}

	// One connection: requests one after another, first a CONNECT when it is a tunnel for https.
	static void Serve(TcpClient client)
	{
		using (client)
		{
			Stream stream = client.GetStream();
			string scheme = "http";
			try
			{
				string line;
				while (!string.IsNullOrEmpty(line = ReadLine(stream)))
				{
					string[] request = line.Split(' ');
					Dictionary<string, string> headers = new Dictionary<string, string>();
					string header;
					while ((header = ReadLine(stream)) != string.Empty)
					{
						int colon = header.IndexOf(':');
						headers[header.Substring(0, colon).Trim().ToLowerInvariant()] = header.Substring(colon + 1).Trim();
					}

					if (request[0] == "CONNECT")
					{
						string name = request[1].Split(':')[0];
						if (!Server.Answers(name))
						{
							Write(stream, new Server.Reply { status = 404, type = "text/plain", body = new byte[0] });
							Console.WriteLine("CONNECT " + name + " 404");
							return;
						}
						Write(stream, "HTTP/1.1 200 Connection Established\r\n\r\n");
						SslStream ssl = new SslStream(stream);
						ssl.AuthenticateAsServer(Certificate(name));
						stream = ssl;
						scheme = "https";
						continue;
					}

					string host = headers["host"].Split(':')[0];
					string target = request[1];
					if (target.StartsWith("http://"))
					{
						Uri uri = new Uri(target);
						host = uri.Host;
						target = uri.PathAndQuery;
					}
					string value;
					if (headers.TryGetValue("expect", out value) && value == "100-continue")
					{
						Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
					}
					// Only a Content-Length body is read. A chunked body, which HTTP/1.1 servers
					// must accept, is not decoded here, and its bytes are taken as the next
					// request line.
					byte[] body = new byte[headers.TryGetValue("content-length", out value) ? int.Parse(value) : 0];
					stream.ReadExactly(body);

					Server.Reply reply;
					try
					{
						reply = Server.Answer(request[0], host, target, Encoding.UTF8.GetString(body));
					}
					catch (Exception e)
					{
						reply = new Server.Reply { status = 500, type = "text/plain", body = Encoding.UTF8.GetBytes(e.Message) };
					}
					Console.WriteLine(request[0] + " " + scheme + "://" + host + target + " " + reply.status);
					Write(stream, reply);
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("connection dropped: " + e.Message);
			}
		}
	}

	static string ReadLine(Stream stream)
	{
		List<byte> line = new List<byte>();
		int b;
		while ((b = stream.ReadByte()) != -1 && b != '\n')
		{
			line.Add((byte)b);
		}
		if (b == -1 && line.Count == 0)
		{
			return null;
		}
		return Encoding.ASCII.GetString(line.ToArray()).TrimEnd('\r');
	}

	static void Write(Stream stream, string text)
	{
		stream.Write(Encoding.ASCII.GetBytes(text));
		stream.Flush();
	}

	static void Write(Stream stream, Server.Reply reply)
	{
		string status = reply.status == 200 ? "OK" : reply.status == 404 ? "Not Found" : "Internal Server Error";
		stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 " + reply.status + " " + status + "\r\nContent-Type: " + reply.type +
			"\r\nContent-Length: " + reply.body.Length + "\r\n\r\n"));
		stream.Write(reply.body);
		stream.Flush();
	}

	static X509Certificate2 Certificate(string host)
	{
		lock (certificates)
		{
			X509Certificate2 certificate;
			if (!certificates.TryGetValue(host, out certificate))
			{
				certificate = MakeCertificate(host, authority);
				certificates[host] = certificate;
			}
			return certificate;
		}
	}

	// The certificate authority when issuer is null, else a server certificate for the host signed by the issuer.
	static X509Certificate2 MakeCertificate(string name, X509Certificate2 issuer)
	{
		ECDsa key = ECDsa.Create(ECCurve.NamedCurves.nistP256);
		CertificateRequest request = new CertificateRequest("CN=" + name, key, HashAlgorithmName.SHA256);
		DateTimeOffset now = DateTimeOffset.UtcNow;
		if (issuer == null)
		{
			request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
			request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.KeyCertSign | X509KeyUsageFlags.CrlSign, true));
			request.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(request.PublicKey, false));
			return request.CreateSelfSigned(now.AddDays(-1), now.AddYears(1));
		}

		SubjectAlternativeNameBuilder names = new SubjectAlternativeNameBuilder();
		names.AddDnsName(name);
		request.CertificateExtensions.Add(names.Build());
		request.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, false));
		request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.DigitalSignature, true));
		request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
		request.CertificateExtensions.Add(X509AuthorityKeyIdentifierExtension.CreateFromCertificate(issuer, true, false));
		byte[] serial = RandomNumberGenerator.GetBytes(8);
		serial[0] &= 0x7f;
		using (X509Certificate2 certificate = request.Create(issuer, now.AddDays(-1), issuer.NotAfter.AddDays(-1), serial))
		{
			return certificate.CopyWithPrivateKey(key);
		}
	}
}
