/*
 * Exercises the Util helpers, each test in its own temporary folder. It covers XML save and load
 * with a fallback object, and deep copying through both the extension method and DeepCopyHelper.
 * It also covers FileDirectryControl's copy, move, create, list, delete and path-type checks, with
 * and without credentials.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Xunit;
using unitCmnMessageLoggerCsharp.Util;
using unitCmnMessageLoggerCsharp.messageTranslation;

namespace unitCmnMessageLoggerCsharp.Tests
{
    public class UtilTests : TempFolder
    {
        /// <summary>
        /// A serializable node with a list of children gives DeepCopy a nested graph whose inner
        /// objects can be changed to prove the copy is separate.
        /// </summary>
        [Serializable]
        public class Node
        {
            public string Name;
            public List<Node> Children = new List<Node>();
        }

        /// <summary>
        /// Has no Serializable attribute, so deep copying it is expected to throw
        /// SerializationException.
        /// </summary>
        public class NotSerializable
        {
        }

        [Fact]
        public void XmlReadWriteControl_saves_loads_and_falls_back()
        {
            // The sub folder does not exist yet; the save is expected to create it, since loading
            // it back succeeds.
            string file = Path.Combine(dir, "sub", "map.xml");
            LocaleFileMap map = new LocaleFileMap();
            map.Culture.Add(new Culture { ID = 3, IsUseList = true, Culturename = "ja-JP", FileName = "Japanese" });
            XmlReadWriteControl.SaveAsXML(file, map);

            LocaleFileMap loaded = XmlReadWriteControl.LoadFromXML(file, new LocaleFileMap());
            Assert.Equal(3, loaded.Culture[0].ID);
            Assert.Equal("Japanese", loaded.Culture[0].FileName);
            // A failed save leaves the previous file as it was.
            XmlReadWriteControl.SaveAsXML(file, Tuple.Create(1));
            Assert.Equal(3, XmlReadWriteControl.LoadFromXML(file, new LocaleFileMap()).Culture[0].ID);
            // A bare file name is saved in the current folder.
            string bare = Path.GetFileName(dir) + ".xml";
            XmlReadWriteControl.SaveAsXML(bare, map);
            Assert.Equal(3, XmlReadWriteControl.LoadFromXML(bare, new LocaleFileMap()).Culture[0].ID);
            File.Delete(bare);

            LocaleFileMap fallback = new LocaleFileMap();
            // A missing file returns the very fallback object, not a copy, and so does the
            // truncated XML written next.
            Assert.Same(fallback, XmlReadWriteControl.LoadFromXML(Path.Combine(dir, "missing.xml"), fallback));
            File.WriteAllText(file, "<LocaleFileMap><Culture>");
            Assert.Same(fallback, XmlReadWriteControl.LoadFromXML(file, fallback));
        }

        [Fact]
        public void DeepCopy_copies_a_serializable_graph_apart_from_the_original()
        {
            Node original = new Node { Name = "root" };
            original.Children.Add(new Node { Name = "child" });

            // The extension method returns object and needs a cast, while DeepCopyHelper is
            // generic and returns a Node.
            Node copy = (Node)original.DeepCopy();
            Node helperCopy = DeepCopyHelper.DeepCopy(original);
            // Changing a child of one copy and emptying the other's list must leave the original's
            // single child still named child.
            copy.Children[0].Name = "changed";
            helperCopy.Children.Clear();

            Assert.Equal("child", original.Children[0].Name);
            Assert.Single(original.Children);
            // A null source gives null rather than throwing.
            Assert.Null(DeepCopyHelper.DeepCopy<Node>(null));
            Assert.Throws<SerializationException>(() => new NotSerializable().DeepCopy());
        }

        [Fact]
        public void FileDirectryControl_copies_moves_creates_lists_and_deletes()
        {
            FileDirectryControl control = new FileDirectryControl();
            string src = Path.Combine(dir, "src");
            string sub = Path.Combine(src, "sub");
            control.CreateDirectory(sub);
            File.WriteAllText(Path.Combine(src, "a.txt"), "a");
            File.WriteAllText(Path.Combine(sub, "b.txt"), "b");
            // A read-only file in the tree checks that copying and deleting still work with it
            // present.
            File.SetAttributes(Path.Combine(sub, "b.txt"), FileAttributes.ReadOnly);

            string dst = Path.Combine(dir, "dst");
            // Copying a folder copies its subfolders and their files, so dst/sub/b.txt exists.
            Assert.True(control.Copy(src, dst, false));
            Assert.Equal("b", File.ReadAllText(Path.Combine(dst, "sub", "b.txt")));
            // A file copied onto an existing folder lands inside it under its own name.
            Assert.True(control.Copy(Path.Combine(src, "a.txt"), Path.Combine(dst, "sub"), false));
            Assert.Equal("a", File.ReadAllText(Path.Combine(dst, "sub", "a.txt")));
            // dst/a.txt came from the folder copy; moving it out leaves dst with only its sub
            // folder.
            Assert.True(control.Move(Path.Combine(dst, "a.txt"), Path.Combine(dir, "moved.txt")));
            // GetDirectories gives full paths, and GetFiles lists only the folder's own files, so
            // the files inside sub are not listed.
            Assert.Equal(new[] { Path.Combine(dst, "sub") }, control.GetDirectories(dst));
            Assert.Empty(control.GetFiles(dst));

            // Delete removes the whole folder, read-only file included. Afterwards the source is
            // NotFound, a copy from it returns false and GetFiles gives null.
            Assert.True(control.Delete(src));
            Assert.Equal(FileDirectryControl.FilePathType.NotFound, control.GetPathType(src));
            Assert.False(control.Copy(src, dst, false));
            Assert.Null(control.GetFiles(src));
        }

        [Fact]
        public void FileDirectryControl_tells_the_path_type_and_a_refused_share()
        {
            FileDirectryControl control = new FileDirectryControl();
            string file = Path.Combine(dir, "a.txt");
            File.WriteAllText(file, "a");
            Assert.Equal(FileDirectryControl.FilePathType.File, control.GetPathType(file));
            Assert.Equal(FileDirectryControl.FilePathType.Directory, control.GetPathType(dir));
            Assert.Equal(FileDirectryControl.FilePathType.NotFound, control.GetPathType(Path.Combine(dir, "none")));

            FileDirectryControl withCredentials = new FileDirectryControl("user", "password");
            // With credentials an existing file is still reported as File, but a missing path is
            // reported as AccessDinend instead of NotFound, and Exist is false.
            Assert.Equal(FileDirectryControl.FilePathType.File, withCredentials.GetPathType(file));
            Assert.Equal(FileDirectryControl.FilePathType.AccessDinend, withCredentials.GetPathType(Path.Combine(dir, "none")));
            Assert.False(withCredentials.Exist(Path.Combine(dir, "none")));
            // A destination that does not exist yet is refused only when its folder is.
            Assert.True(withCredentials.Copy(file, Path.Combine(dir, "copy.txt"), false));
            Assert.True(withCredentials.Move(Path.Combine(dir, "copy.txt"), Path.Combine(dir, "moved.txt")));
            // Refused because the destination's folder none does not exist.
            Assert.False(withCredentials.Copy(file, Path.Combine(dir, "none", "copy.txt"), false));
        }
    }
}
