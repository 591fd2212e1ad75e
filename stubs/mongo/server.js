// Stand-in for a MongoDB server (no MongoDB server is served on this machine): it speaks the wire
// protocol that MongoDB.Driver uses, on 127.0.0.1, keeps every collection in memory, and leaves
// queries and updates to mingo. Usage: node server.js [port]   (default 27017)
const net = require('net');
const { BSON, Long } = require('bson');
const mingo = require('mingo');

const port = Number(process.argv[2] || 27017);
const collections = {};
const cursor = (ns, firstBatch) => ({ cursor: { firstBatch, id: Long.ZERO, ns } });

const commands = {
  hello: () => ({
    ismaster: true, isWritablePrimary: true, helloOk: true, maxBsonObjectSize: 16777216,
    maxMessageSizeBytes: 48000000, maxWriteBatchSize: 100000, localTime: new Date(),
    logicalSessionTimeoutMinutes: 30, minWireVersion: 0, maxWireVersion: 21,
  }),
  ping: () => ({}),
  getLastError: () => ({ n: 0, err: null }),
  endSessions: () => ({}),
  insert: (docs, cmd) => {
    docs.push(...cmd.documents);
    return { n: cmd.documents.length };
  },
  find: (docs, cmd, ns) => {
    let found = mingo.find(docs, cmd.filter || {}, cmd.projection);
    if (cmd.sort) found = found.sort(cmd.sort);
    return cursor(ns, found.skip(cmd.skip || 0).limit(Math.abs(cmd.limit || 0) || docs.length).all());
  },
  aggregate: (docs, cmd, ns) => cursor(ns, mingo.aggregate(docs, cmd.pipeline)),
  update: (docs, cmd) => {
    let n = 0, nModified = 0;
    for (const { q, u, multi } of cmd.updates) {
      if (Array.isArray(u) || Object.keys(u).some(k => k.startsWith('$'))) {
        const result = (multi ? mingo.updateMany : mingo.updateOne)(docs, q, u);
        n += result.matchedCount;
        nModified += result.modifiedCount;
        continue;
      }
      // A document without update operators replaces the first match and keeps its _id.
      const query = new mingo.Query(q);
      const i = docs.findIndex(d => query.test(d));
      if (i < 0) continue;
      docs[i] = { _id: docs[i]._id, ...u };
      n++;
      nModified++;
    }
    return { n, nModified };
  },
  delete: (docs, cmd) => {
    let n = 0;
    for (const { q, limit } of cmd.deletes) {
      const query = new mingo.Query(q);
      const hits = docs.filter(d => query.test(d)).slice(0, limit ? 1 : undefined);
      hits.forEach(d => docs.splice(docs.indexOf(d), 1));
      n += hits.length;
    }
    return { n };
  },
};
commands.isMaster = commands.ismaster = commands.hello;

function run(cmd, db) {
  const name = Object.keys(cmd)[0];
  if (!commands[name]) return { ok: 0, errmsg: `no such command: '${name}'`, code: 59, codeName: 'CommandNotFound' };
  const ns = `${db}.${cmd[name]}`;
  try {
    return { ...commands[name](collections[ns] ??= [], cmd, ns), ok: 1 };
  } catch (e) {
    return { ok: 0, errmsg: e.message, code: 2 };
  }
}

const readDoc = (msg, at) => BSON.deserialize(msg.subarray(at, at + msg.readInt32LE(at)));

function reply(msg) {
  const requestId = msg.readInt32LE(4);
  if (msg.readInt32LE(12) === 2004) {
    // OP_QUERY: flags, "db.$cmd", skip, return count, then the command; answered with OP_REPLY.
    const nsEnd = msg.indexOf(0, 20);
    const query = readDoc(msg, nsEnd + 9);
    const body = BSON.serialize(run(query.$query || query, msg.toString('utf8', 20, nsEnd).split('.')[0]));
    const head = Buffer.alloc(36);
    head.writeInt32LE(36 + body.length, 0);
    head.writeInt32LE(requestId, 8);
    head.writeInt32LE(1, 12);
    head.writeInt32LE(1, 32);
    return Buffer.concat([head, body]);
  }
  // OP_MSG: flag bits, then sections: kind 0 is the command, kind 1 a named sequence of documents.
  const end = msg.readUInt32LE(16) & 1 ? msg.length - 4 : msg.length;
  let cmd, sequences = {};
  for (let p = 20; p < end;) {
    const kind = msg[p++], size = msg.readInt32LE(p);
    if (kind === 0) cmd = readDoc(msg, p);
    else {
      const idEnd = msg.indexOf(0, p + 4), docs = [];
      for (let d = idEnd + 1; d < p + size; d += msg.readInt32LE(d)) docs.push(readDoc(msg, d));
      sequences[msg.toString('utf8', p + 4, idEnd)] = docs;
    }
    p += size;
  }
  const body = BSON.serialize(run(Object.assign(cmd, sequences), cmd.$db));
  const head = Buffer.alloc(21);
  head.writeInt32LE(21 + body.length, 0);
  head.writeInt32LE(requestId, 8);
  head.writeInt32LE(2013, 12);
  return Buffer.concat([head, body]);
}

net.createServer(socket => {
  let pending = Buffer.alloc(0);
  socket.on('error', () => {});
  socket.on('data', chunk => {
    pending = Buffer.concat([pending, chunk]);
    while (pending.length >= 4 && pending.length >= pending.readInt32LE(0)) {
      const length = pending.readInt32LE(0);
      socket.write(reply(pending.subarray(0, length)));
      pending = pending.subarray(length);
    }
  });
}).listen(port, '127.0.0.1', () => console.log(`mongo stand-in listening on 127.0.0.1:${port}`));
