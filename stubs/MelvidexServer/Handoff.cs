// Stand-in for the Melvidex handoff server (/handoff/api/handoff/...): the patient's current encounter, its clinical summary
// categories from the seed (Demographics from the patient record), and the circle and chart images of a factor, drawn as PNG from the factor's values.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;
using WelneRa.Api.Contract.Enums;
using WelneRa.Api.Contract.Models;

namespace MelvidexServer
{
	public static class Handoff
	{
		static Store S => Program.Store;

		public static void Map(WebApplication app)
		{
			var api = "/handoff/api/handoff";
			app.MapGet(api + "/currentEncounter/{patientId:guid}", (HttpContext context, Guid patientId) =>
			{
				lock (Store.Lock)
				{
					if (!MaySee(context)) return Results.StatusCode(403);
					var p = S.Patient(patientId);
					if (p?.Encounter == null) return Results.NotFound();
					var e = p.Encounter;
					e.PatientId = p.Id; e.FirstName = p.FirstName; e.LastName = p.LastName; e.DateOfBirth = p.DateOfBirth; e.Mrn = p.Mrn;
					e.Location = p.Location; e.IsVIP = p.IsVIP; e.PrimaryDiagnosis = p.PrimaryDiagnosis; e.IsMelvidexPatient = true;
					return Json.Ok(e);
				}
			});
			app.MapGet(api + "/{encounterId:guid}/Summary/{category}", (HttpContext context, Guid encounterId, string category) => Category(context, encounterId, category));
			app.MapGet(api + "/{encounterId:guid}/Details/{category}", (HttpContext context, Guid encounterId, string category) => Category(context, encounterId, category));
			app.MapGet(api + "/{encounterId:guid}/{factorName}/circle", (Guid encounterId, string factorName, int? h) => Image(encounterId, factorName, h ?? 64, h ?? 64));
			app.MapGet(api + "/{encounterId:guid}/{factorName}/chart", (Guid encounterId, string factorName, int? w, int? h) => Image(encounterId, factorName, w ?? 200, h ?? 100));
		}

		static bool Licensed(HttpContext context) => Auth.Me(context).HasLicense("PatientHandoff");

		/// <summary>A user who may open a patient (PatientMessaging, as the Patients tab) gets the encounter and Demographics the profile's header reads; the Summary tab's categories need the handoff licence.</summary>
		static bool MaySee(HttpContext context) => Licensed(context) || Auth.Me(context).HasLicense("PatientMessaging");

		static Patient OfEncounter(Guid encounterId) => S.Patients.FirstOrDefault(p => p.Encounter?.EncounterId == encounterId);

		static IResult Category(HttpContext context, Guid encounterId, string category)
		{
			lock (Store.Lock)
			{
				var demographics = string.Equals(category, "Demographics", StringComparison.OrdinalIgnoreCase);
				if (!(demographics ? MaySee(context) : Licensed(context))) return Results.StatusCode(403);
				var p = OfEncounter(encounterId);
				var summary = p != null && demographics ? Demographics(p)
					: p?.ClinicalSummary.FirstOrDefault(c => string.Equals(c.CategoryType.ToString(), category, StringComparison.OrdinalIgnoreCase));
				return summary == null ? Results.NotFound() : Json.Ok(summary);
			}
		}

		/// <summary>The patient's demographics, from the record: a panel each for what the profile header reads (DOB, MRN, Room Number, Allergies) and the rest it lists.</summary>
		static ClinicalSummaryCategoryDto Demographics(Patient p)
		{
			var factors = new List<(string Panel, string Name, string Value, string ValueType)>
			{
				("DOB", "DOB", p.DateOfBirth.ToString("yyyy-MM-dd"), "System.DateTime"), ("MRN", "MRN", p.Mrn, "System.String"),
				("Room Number", "Room Number", p.Location, "System.String"), ("Sex", "Sex", p.Sex, "System.String")
			};
			factors.AddRange(p.Allergies.Select(a => ("Allergies", "Allergy", a, "System.String")));
			return new ClinicalSummaryCategoryDto
			{
				DisplayName = "Demographics", CategoryType = ClinicalSummaryCategoryTypeDto.Demographics,
				Panels = factors.GroupBy(f => f.Panel).Select(g => new DisplayPanelDto
				{
					Name = g.Key, FactorGroups = new List<FactorGroupDto> { new FactorGroupDto { Name = g.Key, Factors = g.Select(f => (object)new { f.Name, f.Value, f.ValueType, p.Encounter.EncounterId }).ToList() } }
				}).ToList()
			};
		}

		/// <summary>A bar per numeric value of the factor (oldest first: the store holds them newest first), on a white ground.</summary>
		static IResult Image(Guid encounterId, string factorName, int width, int height)
		{
			lock (Store.Lock)
			{
				var factors = OfEncounter(encounterId)?.ClinicalSummary.SelectMany(c => c.Panels).SelectMany(p => p.FactorGroups).SelectMany(g => g.Factors)
					.Select(f => JObject.FromObject(f)).Where(f => string.Equals((string)f["Name"] ?? (string)f["name"], factorName, StringComparison.OrdinalIgnoreCase)).ToList();
				if (factors == null || factors.Count == 0) return Results.NotFound();
				var values = factors.Select(f => double.TryParse((string)(f["Value"] ?? f["value"]), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var v) ? v : 0).Reverse().ToArray();
				return Results.Bytes(Png.Bars(Math.Clamp(width, 1, 2000), Math.Clamp(height, 1, 2000), values), "image/png");
			}
		}
	}

	/// <summary>Writes small RGB PNG images (avatars, logo, factor charts).</summary>
	public static class Png
	{
		public static byte[] Solid(int width, int height, byte[] seed) =>
			Draw(Math.Clamp(width, 1, 2000), Math.Clamp(height, 1, 2000), (x, y) => (seed[0], seed[1], seed[2]));

		public static byte[] Bars(int width, int height, double[] values)
		{
			var max = values.Select(Math.Abs).DefaultIfEmpty(1).Max();
			return Draw(width, height, (x, y) =>
			{
				var bar = values[Math.Min(values.Length - 1, x * values.Length / width)];
				return height - y <= (max == 0 ? 0 : Math.Abs(bar) / max * height) ? ((byte)30, (byte)110, (byte)200) : ((byte)255, (byte)255, (byte)255);
			});
		}

		static byte[] Draw(int width, int height, Func<int, int, (byte R, byte G, byte B)> pixel)
		{
			var raw = new MemoryStream();
			for (var y = 0; y < height; y++)
			{
				raw.WriteByte(0);
				for (var x = 0; x < width; x++)
				{
					var (r, g, b) = pixel(x, y);
					raw.WriteByte(r); raw.WriteByte(g); raw.WriteByte(b);
				}
			}
			var packed = new MemoryStream();
			using (var z = new ZLibStream(packed, CompressionLevel.Fastest, true))
			{
				raw.Position = 0;
				raw.CopyTo(z);
			}
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var header = new byte[13];
			BinaryPrimitives.WriteInt32BigEndian(header, width); BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
			header[8] = 8; header[9] = 2;
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", packed.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			var head = new byte[8];
			BinaryPrimitives.WriteInt32BigEndian(head, data.Length);
			System.Text.Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
			s.Write(head);
			s.Write(data);
			var crc = new byte[4];
			BinaryPrimitives.WriteUInt32BigEndian(crc, Crc32(head.Skip(4).Concat(data)));
			s.Write(crc);
		}

		static uint Crc32(System.Collections.Generic.IEnumerable<byte> bytes)
		{
			var crc = 0xFFFFFFFFu;
			foreach (var b in bytes)
			{
				crc ^= b;
				for (var k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
			}
			return ~crc;
		}
	}
}
