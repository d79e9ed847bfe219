/*
 * Checks the JSON-backed store through DatabaseManager. Folders and their presentation id lists
 * round-trip, and a failed write leaves later reads working. Imports of PDF and PowerPoint files
 * write numbered slide images into a folder named after the presentation id, which comes from
 * PreparePresentationForImport. On disk, slide filenames are kept relative to the store folder,
 * while retrieval returns full paths. Updates persist only slides marked Modified, and everything
 * read back is Current.
 */
using HyperSlide.Core;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace HyperSlide.Tests
{
    public class StoreTests : LocatorTest
    {
        [Fact]
        public void FolderIsCreatedListedAndKeepsItsPresentations()
        {
            var db = Get<DatabaseManager>();
            Assert.Empty(db.RetrieveContainers());
            db.CreateFolder(new ContainerModel { Id = "f1", Name = "Lectures", ColorHex = "#FFFF0000", Order = 1 });

            var folder = db.RetrieveContainers().Single();
            Assert.Equal(("Lectures", "#FFFF0000", 1), (folder.Name, folder.ColorHex, folder.Order));

            folder.PresentationIds = new ObservableCollection<string> { "p1" };
            db.UpdateContainer(folder);
            Assert.Equal(new[] { "p1" }, db.RetrieveContainers().Single().PresentationIds);

            // A failed write leaves the store usable.
            var store = Path.Combine(StoreFolder, "LocalStoreFilename.json");
            File.Delete(store);
            // Putting a directory where the store file was makes the next write fail with
            // UnauthorizedAccessException.
            Directory.CreateDirectory(store);
            Assert.Throws<UnauthorizedAccessException>(() => db.CreateFolder(new ContainerModel { Id = "f2" }));
            Directory.Delete(store);
            // Runs on a worker with a timeout, so a store left blocked by the failed write fails
            // the test instead of hanging it.
            Assert.True(Task.Run(() => db.RetrieveContainers()).Wait(TimeSpan.FromSeconds(10)));
        }

        [Fact]
        public void PdfIsImportedAsTheScreenDoesIt()
        {
            var db = Get<DatabaseManager>();
            // The id handed out here is the one the following import uses, as the stored id check
            // confirms.
            var prepared = db.PreparePresentationForImport();
            Assert.False(string.IsNullOrWhiteSpace(prepared.Id));
            Assert.EndsWith("*.pdf;*.pptx;*.ppt;", prepared.FileFilter);

            db.ImportPresentation(MakePdf(3));

            var folder = Path.Combine(StoreFolder, prepared.Id);
            var expected = new[] { "Slide001.jpg", "Slide002.jpg", "Slide003.jpg" }.Select(name => Path.Combine(folder, name)).ToArray();
            Assert.Equal(expected, Directory.GetFiles(folder).OrderBy(f => f).ToArray());

            var stored = db.RetrievePresentations().Single();
            Assert.Equal(prepared.Id, stored.Id);
            Assert.Equal(expected, stored.Slides.OrderBy(s => s.Order).Select(s => s.Filename).ToArray());
            Assert.Equal(expected[0], stored.CoverSlide.Filename);
            Assert.All(stored.Slides, s => Assert.Equal("", s.AudioFilename));

            // Order 2 maps to Slide002.jpg. The raw JSON holds it as a path relative to the store
            // folder, with Path set to the presentation id, unlike the full paths that retrieval
            // returns.
            var json = JObject.Parse(File.ReadAllText(Path.Combine(StoreFolder, "LocalStoreFilename.json")));
            var slide = json["Presentations"][0]["Slides"].Single(s => (int)s["Order"] == 2);
            Assert.Equal(Path.Combine(prepared.Id, "Slide002.jpg"), (string)slide["Filename"]);
            Assert.Equal(prepared.Id, (string)slide["Path"]);
        }

        [Fact]
        public void UnknownFileTypeHasNoImporterAndNoPathImportsNothing()
        {
            var path = Path.Combine(Home, "notes.txt");
            File.WriteAllText(path, "text");
            // A .txt file has no registered importer, so the lookup throws KeyNotFoundException; a
            // blank path instead returns null and stores nothing.
            Assert.Throws<KeyNotFoundException>(() => Get<DatabaseManager>().ImportPresentation(path));

            Assert.Null(Get<DatabaseManager>().ImportPresentation(" "));
            Assert.Empty(Get<DatabaseManager>().RetrievePresentations());
        }

        [Fact]
        public void PowerPointDeckIsImportedInSlideOrder()
        {
            var presentation = Get<DatabaseManager>().ImportPresentation(MakePptx(12));

            // D3 pads to three digits, so 12 slides give Slide001.jpg to Slide012.jpg, and an
            // ordinal sort keeps Slide010 after Slide009.
            var names = Enumerable.Range(1, 12).Select(n => $"Slide{n:D3}.jpg").ToArray();
            var folder = Path.Combine(StoreFolder, presentation.Id);
            Assert.Equal(names, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f).ToArray());

            var stored = Get<DatabaseManager>().RetrievePresentations().Single();
            Assert.Equal(names, stored.Slides.OrderBy(s => s.Order).Select(s => Path.GetFileName(s.Filename)).ToArray());
        }

        [Fact]
        public void OnlyModifiedSlidesAreStoredAndComeBackCurrent()
        {
            var db = Get<DatabaseManager>();
            db.ImportPresentation(MakePptx(3));
            var presentation = db.RetrievePresentations().Single();
            presentation.Slides[1].Notes = "explain the chart";
            presentation.Slides[1].State = DataState.Modified;
            // Changed without setting State to Modified, so this note is not written.
            presentation.Slides[2].Notes = "not saved";

            db.UpdatePresentation(presentation);

            var stored = db.RetrievePresentations().Single().Slides;
            Assert.Equal(new[] { "", "explain the chart", "" }, stored.Select(s => s.Notes).ToArray());
            Assert.All(stored, s => Assert.Equal(DataState.Current, s.State));
            Assert.Equal(presentation.Slides.Select(s => s.Id), stored.Select(s => s.Id));
        }
    }
}
