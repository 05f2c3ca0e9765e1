#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Simcentralrts {

  /// <summary>Holder for reflection information generated from simcentralrts.proto</summary>
  public static class SimcentralrtsReflection {
    #region Descriptor
    /// <summary>File descriptor for simcentralrts.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // Returns the field set by the static constructor. C# runs that constructor before the first
      // access to any static member, so a caller never reads it before setup. If the constructor
      // threw, every access, including this one, raises TypeInitializationException for the rest
      // of the process instead of returning a partial descriptor.
      get { return descriptor; }
    }
    /// <summary>
    /// Written only once, by the static constructor. Nothing shown assigns it afterwards, so all
    /// readers share the same FileDescriptor instance.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The runtime runs this once per application domain and makes concurrent first callers wait
    /// for it. The whole descriptor is therefore fully built before any thread can observe it. A
    /// failure here (bad base64, bytes that do not parse, or a type table that does not line up
    /// with the bytes) leaves the class permanently unusable, because static constructors are not
    /// retried.
    /// </summary>
    static SimcentralrtsReflection() {
      // The chunks are joined into one base64 string and decoded into the serialized descriptor.
      // Convert.FromBase64String throws FormatException on an invalid character or a length that
      // is not a valid base64 length. The bytes must stay byte-for-byte consistent with the CLR
      // type table passed below. Editing, reordering or dropping a chunk changes the decoded
      // bytes, which can make parsing fail or bind properties to the wrong fields.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChNzaW1jZW50cmFscnRzLnByb3RvEg1zaW1jZW50cmFscnRzGhtnb29nbGUv",
            "cHJvdG9idWYvZW1wdHkucHJvdG8aH2dvb2dsZS9wcm90b2J1Zi90aW1lc3Rh",
            "bXAucHJvdG8iSQoYU2VydmVyTGlzdFNlcXVlbmNlc1JlcGx5Ei0KCXNlcXVl",
            "bmNlcxgBIAMoCzIaLnNpbWNlbnRyYWxydHMuU2VxdWVuY2VSZWMiLQoYU2Vy",
            "dmVyTGlzdEluc3RhbmNlc1JlcGx5EhEKCWluc3RhbmNlcxgBIAMoCSKoAgoL",
            "U2VxdWVuY2VSZWMSFQoNc2VxdWVuY2VfbmFtZRgBIAEoCRIVCg1pbnN0YW5j",
            "ZV9uYW1lGAIgASgJEjoKEGFjdGl2ZV9zY2hlZHVsZXMYAyADKAsyIC5zaW1j",
            "ZW50cmFscnRzLkFjdGl2ZVNjaGVkdWxlUmVjEjoKEGFjdGl2ZV9iYWNrZmls",
            "bHMYBCADKAsyIC5zaW1jZW50cmFscnRzLkFjdGl2ZUJhY2tmaWxsUmVjEjMK",
            "DGN1c3RvbWZpZWxkcxgFIAMoCzIdLnNpbWNlbnRyYWxydHMuQ3VzdG9tRmll",
            "bGRSZWMSGAoQZGVmYXVsdF9zY2hlZHVsZRgGIAEoCRIVCg1kZWZhdWx0X3Jh",
            "bmdlGAcgASgJEg0KBWVycm9yGAggASgJIowBChFBY3RpdmVCYWNrZmlsbFJl",
            "YxIuCgZzdGF0dXMYASABKA4yHi5zaW1jZW50cmFscnRzLlNjcmlwdFJ1blN0",
            "YXR1cxIRCgl0aW1lc3RhbXAYAiABKAkSNAoQbGFzdF9ydW5fZW5kdGltZRgD",
            "IAEoCzIaLmdvb2dsZS5wcm90b2J1Zi5UaW1lc3RhbXAi6gMKEUFjdGl2ZVNj",
            "aGVkdWxlUmVjEhUKDXNjaGVkdWxlX25hbWUYASABKAkSRgoKcnVuX3N0YXR1",
            "cxgCIAEoDjIyLnNpbWNlbnRyYWxydHMuQWN0aXZlU2NoZWR1bGVSZWMuU2Vx",
            "dWVuY2VSdW5TdGF0dXMSLAoIbmV4dF9ydW4YAyABKAsyGi5nb29nbGUucHJv",
            "dG9idWYuVGltZXN0YW1wEj0KGWxhc3RfYWN0dWFsX3J1bl9zdGFydHRpbWUY",
            "BCABKAsyGi5nb29nbGUucHJvdG9idWYuVGltZXN0YW1wEjsKF2xhc3RfYWN0",
            "dWFsX3J1bl9lbmR0aW1lGAUgASgLMhouZ29vZ2xlLnByb3RvYnVmLlRpbWVz",
            "dGFtcBI5ChVsYXN0X2FjdHVhbF90aW1lc3RhbXAYBiABKAsyGi5nb29nbGUu",
            "cHJvdG9idWYuVGltZXN0YW1wEjoKEmxhc3RfYWN0dWFsX3N0YXR1cxgHIAEo",
            "DjIeLnNpbWNlbnRyYWxydHMuU2NyaXB0UnVuU3RhdHVzIlUKEVNlcXVlbmNl",
            "UnVuU3RhdHVzEgsKB1BlbmRpbmcQABIKCgZRdWV1ZWQQARILCgdSdW5uaW5n",
            "EAISDQoJQ29tcGxldGVkEAMSCwoHU3RvcHBlZBAEIkkKGFNlcnZlclJ1blNl",
            "cXVlbmNlUmVxdWVzdBIVCg1zZXF1ZW5jZV9uYW1lGAEgASgJEhYKDmhpc3Rf",
            "dGltZXN0YW1wGAIgASgJIjMKHFNlcnZlclN0YXJ0U2NyaXB0SG9zdFJlcXVl",
            "c3QSEwoLc2NyaXB0X2hvc3QYASABKAkiMgobU2VydmVyU3RvcFNjcmlwdEhv",
            "c3RSZXF1ZXN0EhMKC3NjcmlwdF9ob3N0GAEgASgJIk0KHlNlcnZlclN0YXJ0",
            "U2NoZWR1bGVkUnVuUmVxdWVzdBIUCgxzY2hfcnVuX25hbWUYASABKAkSFQoN",
            "c2VxdWVuY2VfbmFtZRgCIAEoCSJMCh1TZXJ2ZXJTdG9wU2NoZWR1bGVkUnVu",
            "UmVxdWVzdBIUCgxzY2hfcnVuX25hbWUYASABKAkSFQoNc2VxdWVuY2VfbmFt",
            "ZRgCIAEoCSIvChZTZXJ2ZXJBcHNDcmVhdGVSZXF1ZXN0EhUKDWluc3RhbmNl",
            "X25hbWUYASABKAkiLwoWU2VydmVyQXBzRGVsZXRlUmVxdWVzdBIVCg1pbnN0",
            "YW5jZV9uYW1lGAEgASgJIi0KFFNlcnZlckFwc1N0b3BSZXF1ZXN0EhUKDWlu",
            "c3RhbmNlX25hbWUYASABKAkikwEKFVNlcnZlclJ1blVwZGF0ZXNSZXBseRIX",
            "Cg1yZXBseV9tZXNzYWdlGAEgASgJSAASGQoPbG9nZXZlbnRfdXBkYXRlGAIg",
            "ASgJSAASNAoMcmVwbHlfc3RhdHVzGAMgASgOMh4uc2ltY2VudHJhbHJ0cy5T",
            "ZXJ2ZXJSdW5TdGF0dXNCEAoOTG9nVXBkYXRlT25lb2YiXQoOU2VydmVyUnVu",
            "UmVwbHkSFQoNcmVwbHlfbWVzc2FnZRgBIAEoCRI0CgxyZXBseV9zdGF0dXMY",
            "AiABKA4yHi5zaW1jZW50cmFscnRzLlNlcnZlclJ1blN0YXR1cyI/ChNTZXJ2",
            "ZXJJbnN0YW5jZVJlcGx5EhEKCVN1Y2NlZWRlZBgBIAEoCBIVCg1yZXBseV9t",
            "ZXNzYWdlGAIgASgJImYKIlNlcnZlckdldFNjcmlwdEhvc3RTdGF0dXNMaXN0",
            "UmVwbHkSQAoUc2NyaXB0SG9zdFN0YXR1c0xpc3QYASADKAsyIi5zaW1jZW50",
            "cmFscnRzLlNjcmlwdEhvc3RTdGF0dXNSZWMijgQKE1NjcmlwdEhvc3RTdGF0",
            "dXNSZWMSEQoJaG9zdF9uYW1lGAEgASgJEkgKC2hvc3Rfc3RhdHVzGAIgASgO",
            "MjMuc2ltY2VudHJhbHJ0cy5TY3JpcHRIb3N0U3RhdHVzUmVjLlJ0c1Byb2Nl",
            "c3NTdGF0dXMSRwoKYXBzX3N0YXR1cxgDIAEoDjIzLnNpbWNlbnRyYWxydHMu",
            "U2NyaXB0SG9zdFN0YXR1c1JlYy5BcHNQcm9jZXNzU3RhdHVzEhcKD3Byb2R1",
            "Y3RfdmVyc2lvbhgEIAEoCRITCgtwb3J0X251bWJlchgFIAEoBRISCgpwcm9j",
            "ZXNzX2lkGAYgASgFEhYKDmFwc19wcm9jZXNzX2lkGAcgASgFIoEBChBSdHNQ",
            "cm9jZXNzU3RhdHVzEh8KG1J0c1Byb2Nlc3NTdGF0dXNfTm90UnVubmluZxAA",
            "EiUKIVJ0c1Byb2Nlc3NTdGF0dXNfUnVubmluZ0FzUHJvY2VzcxABEiUKIVJ0",
            "c1Byb2Nlc3NTdGF0dXNfUnVubmluZ0FzU2VydmljZRACInMKEEFwc1Byb2Nl",
            "c3NTdGF0dXMSIAocQXBzUHJvY2Vzc1N0YXR1c19VbnN1cHBvcnRlZBAAEh8K",
            "G0Fwc1Byb2Nlc3NTdGF0dXNfTm90UnVubmluZxABEhwKGEFwc1Byb2Nlc3NT",
            "dGF0dXNfUnVubmluZxACIjEKE1NlcXVlbmNlRm9sZGVyUmVwbHkSGgoSU2Vx",
            "dWVuY2VGb2xkZXJQYXRoGAEgASgJIj4KEkluaXRpYWxpemVBcHNSZXBseRIR",
            "CglzdWNjZWVkZWQYASABKAgSFQoNcmVwbHlfbWVzc2FnZRgCIAEoCSJ9ChxT",
            "Y3JpcHRIb3N0UnVuU2VxdWVuY2VSZXF1ZXN0EhUKDXNlcXVlbmNlX25hbWUY",
            "ASABKAkSLgoKZXZlbnRfbmFtZRgCIAEoDjIaLnNpbWNlbnRyYWxydHMuU2Ny",
            "aXB0RXZlbnQSFgoOaGlzdF90aW1lc3RhbXAYAyABKAki3QEKGlNjcmlwdEhv",
            "c3RSdW5TZXF1ZW5jZVJlcGx5EjAKBnN0YXR1cxgBIAEoDjIeLnNpbWNlbnRy",
            "YWxydHMuU2NyaXB0UnVuU3RhdHVzSAASGQoPbG9nZXZlbnRfdXBkYXRlGAIg",
            "ASgJSAASOwoSY3VzdG9tZmllbGRfdXBkYXRlGAMgASgLMh0uc2ltY2VudHJh",
            "bHJ0cy5DdXN0b21GaWVsZFJlY0gAEiMKG3NjcmlwdEhvc3RTaHV0ZG93blJl",
            "cXVlc3RlZBgEIAEoCEIQCg5Mb2dVcGRhdGVPbmVvZiI5Cg5DdXN0b21GaWVs",
            "ZFJlYxISCgpmaWVsZF9uYW1lGAEgASgJEhMKC2ZpZWxkX3ZhbHVlGAIgASgJ",
            "IlQKClRleHRSZXN1bHQSFQoNcmVwbHlfbWVzc2FnZRgBIAEoCRIvCgxyZXBs",
            "eV9zdGF0dXMYAiABKA4yGS5zaW1jZW50cmFscnRzLlJlc3VsdFR5cGUiNwoL",
            "UGluZ1JlcXVlc3QSKAoEdGltZRgBIAEoCzIaLmdvb2dsZS5wcm90b2J1Zi5U",
            "aW1lc3RhbXAiNQoJUG9uZ1JlcGx5EigKBHRpbWUYASABKAsyGi5nb29nbGUu",
            "cHJvdG9idWYuVGltZXN0YW1wIoYBChZMb2dEYldpdGhGcm9tVG9SZXF1ZXN0",
            "EhAKCGZpbGVwYXRoGAEgASgJEi0KCWZyb21fZGF0ZRgCIAEoCzIaLmdvb2ds",
            "ZS5wcm90b2J1Zi5UaW1lc3RhbXASKwoHdG9fZGF0ZRgDIAEoCzIaLmdvb2ds",
            "ZS5wcm90b2J1Zi5UaW1lc3RhbXAiHAoIRmlsZXBhdGgSEAoIZmlsZXBhdGgY",
            "ASABKAkqaAoPU2NyaXB0UnVuU3RhdHVzEggKBE5vbmUQABINCglTdWNjZWVk",
            "ZWQQARIKCgZGYWlsZWQQAhILCgdSZXN0YXJ0EAMSCwoHUnVubmluZxAEEgsK",
            "B1N0b3BwZWQQBRIJCgVSZXNldBAGKi4KC1NjcmlwdEV2ZW50EggKBEluaXQQ",
            "ABIHCgNSdW4QARIMCghTaHV0ZG93bhACKj0KD1NlcnZlclJ1blN0YXR1cxII",
            "CgRJbmZvEAASCwoHU3VjY2VzcxABEggKBFdhcm4QAhIJCgVFcnJvchADKlkK",
            "ClJlc3VsdFR5cGUSEAoMUmVzdWx0X0Vycm9yEAASEgoOUmVzdWx0X1dhcm5p",
            "bmcQARIPCgtSZXN1bHRfSW5mbxACEhQKEFJlc3VsdF9Db21wbGV0ZWQQAzLd",
            "CQoMUnRzU2VydmVyU3ZjElkKEkdldFNlcXVlbmNlVXBkYXRlcxIWLmdvb2ds",
            "ZS5wcm90b2J1Zi5FbXB0eRonLnNpbWNlbnRyYWxydHMuU2VydmVyTGlzdFNl",
            "cXVlbmNlc1JlcGx5IgAwARJgCgtSdW5TZXF1ZW5jZRInLnNpbWNlbnRyYWxy",
            "dHMuU2VydmVyUnVuU2VxdWVuY2VSZXF1ZXN0GiQuc2ltY2VudHJhbHJ0cy5T",
            "ZXJ2ZXJSdW5VcGRhdGVzUmVwbHkiADABElwKEFN0YXJ0QmFja2ZpbGxSdW4S",
            "Jy5zaW1jZW50cmFscnRzLlNlcnZlclJ1blNlcXVlbmNlUmVxdWVzdBodLnNp",
            "bWNlbnRyYWxydHMuU2VydmVyUnVuUmVwbHkiABJbCg9TdG9wQmFja2ZpbGxS",
            "dW4SJy5zaW1jZW50cmFscnRzLlNlcnZlclJ1blNlcXVlbmNlUmVxdWVzdBod",
            "LnNpbWNlbnRyYWxydHMuU2VydmVyUnVuUmVwbHkiABJZCg1SZXNldFNlcXVl",
            "bmNlEicuc2ltY2VudHJhbHJ0cy5TZXJ2ZXJSdW5TZXF1ZW5jZVJlcXVlc3Qa",
            "HS5zaW1jZW50cmFscnRzLlNlcnZlclJ1blJlcGx5IgASYwoRU3RhcnRTY2hl",
            "ZHVsZWRSdW4SLS5zaW1jZW50cmFscnRzLlNlcnZlclN0YXJ0U2NoZWR1bGVk",
            "UnVuUmVxdWVzdBodLnNpbWNlbnRyYWxydHMuU2VydmVyUnVuUmVwbHkiABJh",
            "ChBTdG9wU2NoZWR1bGVkUnVuEiwuc2ltY2VudHJhbHJ0cy5TZXJ2ZXJTdG9w",
            "U2NoZWR1bGVkUnVuUmVxdWVzdBodLnNpbWNlbnRyYWxydHMuU2VydmVyUnVu",
            "UmVwbHkiABJmChdHZXRTY3JpcHRIb3N0U3RhdHVzTGlzdBIWLmdvb2dsZS5w",
            "cm90b2J1Zi5FbXB0eRoxLnNpbWNlbnRyYWxydHMuU2VydmVyR2V0U2NyaXB0",
            "SG9zdFN0YXR1c0xpc3RSZXBseSIAElIKDUxpc3RJbnN0YW5jZXMSFi5nb29n",
            "bGUucHJvdG9idWYuRW1wdHkaJy5zaW1jZW50cmFscnRzLlNlcnZlckxpc3RJ",
            "bnN0YW5jZXNSZXBseSIAEl0KDkNyZWF0ZUluc3RhbmNlEiUuc2ltY2VudHJh",
            "bHJ0cy5TZXJ2ZXJBcHNDcmVhdGVSZXF1ZXN0GiIuc2ltY2VudHJhbHJ0cy5T",
            "ZXJ2ZXJJbnN0YW5jZVJlcGx5IgASXQoORGVsZXRlSW5zdGFuY2USJS5zaW1j",
            "ZW50cmFscnRzLlNlcnZlckFwc0RlbGV0ZVJlcXVlc3QaIi5zaW1jZW50cmFs",
            "cnRzLlNlcnZlckluc3RhbmNlUmVwbHkiABJdCg5MYXVuY2hJbnN0YW5jZRIl",
            "LnNpbWNlbnRyYWxydHMuU2VydmVyQXBzQ3JlYXRlUmVxdWVzdBoiLnNpbWNl",
            "bnRyYWxydHMuU2VydmVySW5zdGFuY2VSZXBseSIAElkKDFN0b3BJbnN0YW5j",
            "ZRIjLnNpbWNlbnRyYWxydHMuU2VydmVyQXBzU3RvcFJlcXVlc3QaIi5zaW1j",
            "ZW50cmFscnRzLlNlcnZlckluc3RhbmNlUmVwbHkiADLQAQoQUnRzU2NyaXB0",
            "SG9zdFN2YxJuChBSdW5TZXF1ZW5jZUV2ZW50Eisuc2ltY2VudHJhbHJ0cy5T",
            "Y3JpcHRIb3N0UnVuU2VxdWVuY2VSZXF1ZXN0Gikuc2ltY2VudHJhbHJ0cy5T",
            "Y3JpcHRIb3N0UnVuU2VxdWVuY2VSZXBseSIAMAESTAoNSW5pdGlhbGl6ZUFw",
            "cxIWLmdvb2dsZS5wcm90b2J1Zi5FbXB0eRohLnNpbWNlbnRyYWxydHMuSW5p",
            "dGlhbGl6ZUFwc1JlcGx5IgAyiQMKC1J0c1dlYlVJU3ZjEjwKBFBpbmcSGi5z",
            "aW1jZW50cmFscnRzLlBpbmdSZXF1ZXN0Ghguc2ltY2VudHJhbHJ0cy5Qb25n",
            "UmVwbHkSUgoNTGlzdFNlcXVlbmNlcxIWLmdvb2dsZS5wcm90b2J1Zi5FbXB0",
            "eRonLnNpbWNlbnRyYWxydHMuU2VydmVyTGlzdFNlcXVlbmNlc1JlcGx5IgAS",
            "QwoLTG9nRGJJbXBvcnQSFy5zaW1jZW50cmFscnRzLkZpbGVwYXRoGhkuc2lt",
            "Y2VudHJhbHJ0cy5UZXh0UmVzdWx0MAESUQoLTG9nRGJFeHBvcnQSJS5zaW1j",
            "ZW50cmFscnRzLkxvZ0RiV2l0aEZyb21Ub1JlcXVlc3QaGS5zaW1jZW50cmFs",
            "cnRzLlRleHRSZXN1bHQwARJQCgpMb2dEYlB1cmdlEiUuc2ltY2VudHJhbHJ0",
            "cy5Mb2dEYldpdGhGcm9tVG9SZXF1ZXN0Ghkuc2ltY2VudHJhbHJ0cy5UZXh0",
            "UmVzdWx0MAFCPAocaW8uZ3JwYy5zaW1zY2kuc2ltY2VudHJhbHJ0c0ISU2lt",
            "Q2VudHJhbFJ0c1Byb3RvUAGiAgVTY1J0c2IGcHJvdG8z"));
      // FromGeneratedCode parses the bytes and resolves their imports against the dependency
      // array, so the Empty and Timestamp descriptors passed here must be the ones the bytes refer
      // to. The GeneratedClrTypeInfo tree is matched to the descriptor by position. The first
      // array lists the top-level enums in order, null means no extensions, and the last array
      // holds one entry per top-level message in declaration order. Inside each entry, the
      // property names pair with the message's fields by index; for example, SequenceRec's eight
      // names bind field 0 to SequenceName and field 7 to Error. The fourth argument names oneof
      // properties: ServerRunUpdatesReply and ScriptHostRunSequenceReply both expose
      // LogUpdateOneof. The fifth argument lists nested enums, such as ActiveScheduleRec's
      // SequenceRunStatus and ScriptHostStatusRec's RtsProcessStatus and ApsProcessStatus.
      // Filepath maps to Filepath_ because C# forbids a member named like its enclosing class.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.EmptyReflection.Descriptor, global::Google.Protobuf.WellKnownTypes.TimestampReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::Simcentralrts.ScriptRunStatus), typeof(global::Simcentralrts.ScriptEvent), typeof(global::Simcentralrts.ServerRunStatus), typeof(global::Simcentralrts.ResultType), }, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Simcentralrts.ServerListSequencesReply), global::Simcentralrts.ServerListSequencesReply.Parser, new[]{ "Sequences" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Simcentralrts.ServerListInstancesReply), global::Simcentralrts.ServerListInstancesReply.Parser, new[]{ "Instances" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Simcentralrts.SequenceRec), global::Simcentralrts.SequenceRec.Parser, new[]{ "SequenceName", "InstanceName", "ActiveSchedules", "ActiveBackfills", "Customfields", "DefaultSchedule", "DefaultRange", "Error" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Simcentralrts.ActiveBackfillRec), global::Simcentralrts.ActiveBackfillRec.Parser, new[]{ "Status", "Timestamp", "LastRunEndtime" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Simcentralrts.ActiveScheduleRec), global::Simcentralrts.ActiveScheduleRec.Parser, new[]{ "ScheduleName", "RunStatus", "NextRun", "LastActualRunStarttime", "LastActualRunEndtime", "LastActualTimestamp", "LastActualStatus" }, null, new[]{ typeof(global::Simcentralrts.ActiveScheduleRec.Types.SequenceRunStatus) }, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Simcentralrts.ServerRunSequenceRequest), global::Simcentralrts.ServerRunSequenceRequest.Parser, new[]{ "SequenceName", "HistTimestamp" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Simcentralrts.ServerStartScriptHostRequest), global::Simcentralrts.ServerStartScriptHostRequest.Parser, new[]{ "ScriptHost" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Simcentralrts.ServerStopScriptHostRequest), global::Simcentralrts.ServerStopScriptHostRequest.Parser, new[]{ "ScriptHost" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Simcentralrts.ServerStartScheduledRunRequest), global::Simcentralrts.ServerStartScheduledRunRequest.Parser, new[]{ "SchRunName", "SequenceName" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Simcentralrts.ServerStopScheduledRunRequest), global::Simcentralrts.ServerStopScheduledRunRequest.Parser, new[]{ "SchRunName", "SequenceName" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Simcentralrts.ServerApsCreateRequest), global::Simcentralrts.ServerApsCreateRequest.Parser, new[]{ "InstanceName" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Simcentralrts.ServerApsDeleteRequest), global::Simcentralrts.ServerApsDeleteRequest.Parser, new[]{ "InstanceName" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Simcentralrts.ServerApsStopRequest), global::Simcentralrts.ServerApsStopRequest.Parser, new[]{ "InstanceName" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Simcentralrts.ServerRunUpdatesReply), global::Simcentralrts.ServerRunUpdatesReply.Parser, new[]{ "ReplyMessage", "LogeventUpdate", "ReplyStatus" }, new[]{ "LogUpdateOneof" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Simcentralrts.ServerRunReply), global::Simcentralrts.ServerRunReply.Parser, new[]{ "ReplyMessage", "ReplyStatus" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Simcentralrts.ServerInstanceReply), global::Simcentralrts.ServerInstanceReply.Parser, new[]{ "Succeeded", "ReplyMessage" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Simcentralrts.ServerGetScriptHostStatusListReply), global::Simcentralrts.ServerGetScriptHostStatusListReply.Parser, new[]{ "ScriptHostStatusList" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Simcentralrts.ScriptHostStatusRec), global::Simcentralrts.ScriptHostStatusRec.Parser, new[]{ "HostName", "HostStatus", "ApsStatus", "ProductVersion", "PortNumber", "ProcessId", "ApsProcessId" }, null, new[]{ typeof(global::Simcentralrts.ScriptHostStatusRec.Types.RtsProcessStatus), typeof(global::Simcentralrts.ScriptHostStatusRec.Types.ApsProcessStatus) }, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Simcentralrts.SequenceFolderReply), global::Simcentralrts.SequenceFolderReply.Parser, new[]{ "SequenceFolderPath" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Simcentralrts.InitializeApsReply), global::Simcentralrts.InitializeApsReply.Parser, new[]{ "Succeeded", "ReplyMessage" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Simcentralrts.ScriptHostRunSequenceRequest), global::Simcentralrts.ScriptHostRunSequenceRequest.Parser, new[]{ "SequenceName", "EventName", "HistTimestamp" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Simcentralrts.ScriptHostRunSequenceReply), global::Simcentralrts.ScriptHostRunSequenceReply.Parser, new[]{ "Status", "LogeventUpdate", "CustomfieldUpdate", "ScriptHostShutdownRequested" }, new[]{ "LogUpdateOneof" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Simcentralrts.CustomFieldRec), global::Simcentralrts.CustomFieldRec.Parser, new[]{ "FieldName", "FieldValue" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Simcentralrts.TextResult), global::Simcentralrts.TextResult.Parser, new[]{ "ReplyMessage", "ReplyStatus" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Simcentralrts.PingRequest), global::Simcentralrts.PingRequest.Parser, new[]{ "Time" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Simcentralrts.PongReply), global::Simcentralrts.PongReply.Parser, new[]{ "Time" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Simcentralrts.LogDbWithFromToRequest), global::Simcentralrts.LogDbWithFromToRequest.Parser, new[]{ "Filepath", "FromDate", "ToDate" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Simcentralrts.Filepath), global::Simcentralrts.Filepath.Parser, new[]{ "Filepath_" }, null, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
