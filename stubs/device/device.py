#!/usr/bin/env python3
# Stand-in for a networked serial/IO device as DormeVan talks to it: UDP search replies on
# port 5000, the TCP command channel (L:/G:/S: lines, settings it keeps), a TFTP write server
# on UDP 69 for firmware upgrades, a TCP console port sending text lines, and a Modbus slave
# (TCP, and RTU/ASCII on a serial device path). Prints "ready" once every socket is bound.
import argparse
import os
import signal
import socket
import struct
import sys
import threading
import time

sys.path.insert(0, os.path.dirname(os.path.abspath(__file__)))
import settings as st  # noqa: E402
import modbus  # noqa: E402

stop = threading.Event()


def cipher(password):
    """tcp_cmd.passwd_encipher: 32-round TEA, all-zero key, password zero-padded to 8 bytes."""
    b = password.encode('utf-8')[:8].ljust(8, b'\0')
    y, z = struct.unpack('>II', b)
    s, delta, k, m = 0, 0x9e3779b9, (0, 0, 0, 0), 0xffffffff
    for _ in range(32):
        y = (y + (((((z << 4) & m) ^ (z >> 5)) + z) & m ^ ((s + k[s & 3]) & m))) & m
        s = (s + delta) & m
        z = (z + (((((y << 4) & m) ^ (y >> 5)) + y) & m ^ ((s + k[(s >> 11) & 3]) & m))) & m
    return struct.pack('>II', y, z).hex()


class Device:
    def __init__(self, a):
        self.a = a
        self.lock = threading.RLock()
        self.start = st.start_values(a)
        self.s = dict(self.start)
        self.password = a.password
        self.log = ['%s power on #%d' % (time.strftime('%Y/%m/%d %H:%M:%S'), i + 1) for i in range(a.log_count)]
        self.sessions = {}      # socket -> (local port, peer ip, peer port)
        self.console_events = []
        for g in ['all_app', 'all_opt', 'all_ai', 'all_tc', 'all_mqtt', 'all_mqtt_rm', 'all_bmix',
                  'all_alarm', 'all_ntp'] + ['all_mb%d' % i for i in range(7)]:
            body = st.group_reply(self.s, g)
            if body and len(body) + 4 > 1024:
                sys.stderr.write('device: G:%s reply is %d bytes (> 1024)\n' % (g, len(body) + 4))

    def event(self, text):
        with self.lock:
            self.console_events.append(text)
            del self.console_events[:-100]
        if self.a.verbose:
            sys.stderr.write('device: %s\n' % text)

    # ---- UDP search -------------------------------------------------------------------------
    def search_reply(self):
        def tlv(tag, val):
            return bytes([tag, len(val)]) + val
        ip4 = lambda v: socket.inet_aton(v)
        with self.lock:
            s = self.s
            r = b'\xaa'
            r += tlv(1, bytes.fromhex(self.a.mac.replace(':', '').replace('-', '')))
            # With --ip 0.0.0.0 the reply carries no IP, and the searcher takes its source address.
            r += (tlv(2, ip4(self.a.ip)) if self.a.ip != '0.0.0.0' else b'') + tlv(3, ip4(s['ip_nm'])) + tlv(4, ip4(s['ip_gw']))
            r += tlv(6, self.a.model.encode('utf-8')) + tlv(7, s.get('txt_dn', '').encode('utf-8'))
            r += tlv(8, bytes([1 if self.password else 0]))
            r += tlv(0xA, self.a.id.to_bytes(2, 'big')) + tlv(0xC, self.a.cmd_port.to_bytes(2, 'big'))
            r += tlv(0xD, b'\x01') + tlv(0xE, bytes([int(s.get('cmb_tcmd_en', '1') or 0) & 0xff]))
            r += tlv(0xF, bytes([int(s.get('uweb', '0') or 0) & 0xff]))
            r += tlv(0x10, self.a.web_base.to_bytes(4, 'big'))
        return r + b'\x55'

    def serve_search(self, sock):
        while not stop.is_set():
            try:
                data, peer = sock.recvfrom(1024)
            except OSError:
                return
            if data[:3] == b'\x55\x01\xaa':
                sock.sendto(self.search_reply(), peer)
                self.event('search from %s:%d' % peer)

    # ---- TCP sessions -----------------------------------------------------------------------
    def add_session(self, conn):
        with self.lock:
            self.sessions[conn] = (conn.getsockname()[1],) + conn.getpeername()[:2]

    def drop_session(self, conn):
        with self.lock:
            self.sessions.pop(conn, None)
        try:
            conn.shutdown(socket.SHUT_RDWR)
        except OSError:
            pass
        conn.close()

    def close_all_sessions(self):
        with self.lock:
            conns = list(self.sessions)
        for c in conns:
            self.drop_session(c)

    def serve_tcp(self, lsock, handler):
        while not stop.is_set():
            try:
                conn, _ = lsock.accept()
            except OSError:
                return
            self.add_session(conn)
            threading.Thread(target=self.run_session, args=(conn, handler), daemon=True).start()

    def run_session(self, conn, handler):
        try:
            handler(conn)
        except OSError:
            pass
        finally:
            self.drop_session(conn)

    # ---- command channel --------------------------------------------------------------------
    def serve_cmd(self, conn):
        state = {'login': not self.password}
        buf = b''
        while not stop.is_set():
            chunk = conn.recv(1024)
            if not chunk:
                return
            buf += chunk
            while b'\n' in buf:
                line, buf = buf.split(b'\n', 1)
                line = line.rstrip(b'\r').decode('utf-8', 'replace')
                if not line:
                    continue
                reply, after = self.command(line, state, conn)
                conn.sendall(('%s\r\n' % reply).encode('utf-8'))
                if after:
                    after()
                    return

    def command(self, line, state, conn):
        """Reply text (without CR LF) and an optional action to run after it is sent."""
        kind, body = line[:2], line[2:]
        if kind == 'L:':
            with self.lock:
                ok = not self.password or body.strip().lower() == cipher(self.password)
            state['login'] = ok
            self.event('login %s' % ('ok' if ok else 'refused'))
            return ('A:LoginOK' if ok else 'E:Password incorrect'), None
        if kind not in ('G:', 'S:'):
            return 'E:Unknown command', None
        if not state['login']:
            return 'E:NeedLogin', None
        return self.get(body) if kind == 'G:' else self.set(body, conn)

    def get(self, body):
        parts = []
        with self.lock:
            for f in body.split('&'):
                name = f.split('=', 1)[0]
                if not name:
                    continue
                if name.startswith('all_') or st.ALARM_NAME.match(name):
                    v = st.group_reply(self.s, name) if name.startswith('all_') else \
                        (name + '=' + self.s[name] if self.s.get(name) else None)
                    if not v:
                        return 'E:No data: ' + name, None
                    parts.append(v)
                elif name == 'log_sum':
                    parts.append('log_sum=%d' % len(self.log))
                elif name.startswith('log_data_'):
                    i = name[9:]
                    if not i.isdigit() or not 1 <= int(i) <= len(self.log):
                        return 'E:No log entry: ' + i, None
                    parts.append('%s=%s' % (name, self.log[int(i) - 1]))
                elif self.s.get(name):
                    parts.append('%s=%s' % (name, self.s[name]))
                else:
                    return 'E:Unknown setting: ' + name, None
        return 'A:' + '&'.join(parts), None

    def set(self, body, conn):
        fields = []
        for f in body.split('&'):
            if not f:
                continue            # "S:&..." and "&&" leave empty fields
            if '=' not in f:
                # a Bluemix token may hold '&': the piece belongs to the token before it
                if fields and fields[-1][0] == 'txt_bmtoken':
                    fields[-1] = ('txt_bmtoken', fields[-1][1] + '&' + f)
                continue
            fields.append(tuple(f.split('=', 1)))
        special = {}
        with self.lock:
            hw_do = int(self.s.get('hw_do', '0'))
            for name, value in fields:
                if name in ('save', 'reboot', 'txt_pw', 'dbgt_tcnn', 'dbgt_tdcn', 'log_clear'):
                    special[name] = value
                elif name in st.READ_ONLY:
                    return 'E:%s: read only' % name, None
                elif value != '' and st.known(name):
                    err = st.check(name, value, hw_do)
                    if err:
                        return 'E:' + err, None
            if 'txt_pw' in special and len(special['txt_pw'].encode('utf-8')) > 8:
                return 'E:Password: 8 bytes most', None
            for name, value in fields:
                if name in special or not st.known(name):
                    continue
                m = st.TABLE_NAME.match(name)
                if m and m.group(1) == 'ip':
                    u = m.group(2)
                    if m.group(3) == '0':     # the table is rewritten from its first entry on
                        for k in [k for k in self.s if st.TABLE_NAME.match(k) and
                                  (st.TABLE_NAME.match(k).group(2) or st.TABLE_NAME.match(k).group(4)) == u]:
                            del self.s[k]
                    if value == '0.0.0.0':
                        value = ''
                self.s[name] = value
            if fields:
                self.event('set ' + ','.join(n for n, _ in fields))
            reply = 'A:OK'
            if 'txt_pw' in special:
                self.password = special['txt_pw']
            if 'log_clear' in special:
                self.log = []
            if special.get('save') == '2':
                self.s = dict(self.start)
                self.password = self.a.password
                self.event('reset to default')
            if 'dbgt_tcnn' in special:
                lst = [v for c, v in self.sessions.items() if c is not conn]
                reply = 'A:dbgt_tcnn=%d' % len(lst) + ''.join(
                    '&cnn_%d=%d_%s_%d' % ((i + 1,) + v) for i, v in enumerate(lst))
            if 'dbgt_tdcn' in special:
                hit = [c for c, v in self.sessions.items() if '%d_%s_%d' % v == special['dbgt_tdcn']]
                if not hit:
                    return 'E:No such session', None
                for c in hit:
                    self.drop_session(c)
                self.event('disconnected ' + special['dbgt_tdcn'])
        reboot = special.get('reboot')
        if reboot in ('1', '2'):
            def after():
                self.event('reboot' + (' to upgrade mode' if reboot == '2' else ''))
                self.close_all_sessions()
            return reply, after
        return reply, None

    # ---- console ----------------------------------------------------------------------------
    def serve_console(self, conn):
        n = 0
        t0 = time.time()
        with self.lock:
            seen = len(self.console_events)
        while not stop.is_set():
            n += 1
            with self.lock:
                seen = min(seen, len(self.console_events))
                lines = self.console_events[seen:]
                seen = len(self.console_events)
                name = self.s.get('txt_dn', '')
            text = ''.join('%s: %s\r\n' % (name, e) for e in lines)
            text += '%s: line %d uptime %.1f s\r\n' % (name, n, time.time() - t0)
            conn.sendall(text.encode('utf-8'))
            # wait one period; a closed peer shows as readable with no data
            end = time.time() + self.a.console_interval / 1000.0
            while time.time() < end:
                conn.settimeout(max(end - time.time(), 0.001))
                try:
                    if not conn.recv(1024):
                        return
                except socket.timeout:
                    pass

    # ---- TFTP -------------------------------------------------------------------------------
    def serve_tftp(self, sock):
        while not stop.is_set():
            try:
                pkt, peer = sock.recvfrom(1024)
            except OSError:
                return
            threading.Thread(target=self.tftp_transfer, args=(pkt, peer), daemon=True).start()

    def tftp_transfer(self, pkt, peer):
        s = socket.socket(socket.AF_INET, socket.SOCK_DGRAM)
        s.bind((self.a.bind, 0))
        s.settimeout(3)
        try:
            op = struct.unpack('>H', pkt[:2])[0] if len(pkt) >= 2 else 0
            if op != 2:
                s.sendto(b'\x00\x05\x00\x04Illegal TFTP operation\x00', peer)
                return
            items = pkt[2:].split(b'\0')
            name, opts = items[0].decode('utf-8', 'replace'), {}
            for i in range(2, len(items) - 1, 2):
                opts[items[i].decode('ascii', 'replace').lower()] = items[i + 1].decode('ascii', 'replace')
            blk = int(opts.get('blksize', '512')) if opts.get('blksize', '').isdigit() else 512
            blk = min(max(blk, 8), 65464)
            name = os.path.basename(name.replace('\\', '/')) or 'upload.bin'
            if opts:
                oack = b'\x00\x06'
                if 'blksize' in opts:
                    oack += b'blksize\0%d\0' % blk
                if 'tsize' in opts:
                    oack += b'tsize\0' + opts['tsize'].encode('ascii') + b'\0'
                last = oack
            else:
                last = b'\x00\x04\x00\x00'
            self.event('tftp WRQ %s blksize %d from %s:%d' % ((name, blk) + peer))
            s.sendto(last, peer)
            data, expect, tries = bytearray(), 1, 0
            while not stop.is_set():
                try:
                    p, src = s.recvfrom(blk + 4 + 16)
                except socket.timeout:
                    tries += 1
                    if tries > 3:
                        self.event('tftp %s timed out' % name)
                        return
                    s.sendto(last, peer)
                    continue
                if src != peer:
                    s.sendto(b'\x00\x05\x00\x05Unknown transfer ID\x00', src)
                    continue
                if len(p) < 4 or p[:2] != b'\x00\x03':
                    continue
                tries = 0
                no = struct.unpack('>H', p[2:4])[0]
                if no == expect & 0xffff:
                    data += p[4:]
                    last = b'\x00\x04' + p[2:4]
                    if len(p) - 4 < blk:
                        break
                    s.sendto(last, peer)
                    expect += 1
                elif no == (expect - 1) & 0xffff:
                    s.sendto(b'\x00\x04' + p[2:4], peer)   # a repeated block is acknowledged again
            else:
                return
            path = os.path.join(self.a.tftp_dir, name)
            with open(path + '.part', 'wb') as f:
                f.write(data)
            os.replace(path + '.part', path)
            s.sendto(last, peer)    # the last ACK goes out once the file is stored
            self.event('tftp received %s, %d bytes' % (name, len(data)))
        finally:
            s.close()


def main():
    p = argparse.ArgumentParser(description='device stand-in for DormeVan')
    p.add_argument('--ip', default='127.0.0.1', help='the device address in its settings and search reply')
    p.add_argument('--bind', default=None, help='address the sockets bind (default: --ip)')
    p.add_argument('--mac', default='00:11:22:33:44:55')
    p.add_argument('--model', default='Aport-212')
    p.add_argument('--name', default='DEV1')
    p.add_argument('--password', default='')
    p.add_argument('--cmd-port', type=int, default=6000)
    p.add_argument('--console-port', type=int, default=6001)
    p.add_argument('--modbus-port', type=int, default=5502)
    p.add_argument('--search-port', type=int, default=5000)
    p.add_argument('--tftp-port', type=int, default=69)
    p.add_argument('--web', type=int, default=1)
    p.add_argument('--web-base', type=lambda v: int(v, 0), default=0x10000)
    p.add_argument('--id', type=int, default=1)
    p.add_argument('--fw', default='1.0.0')
    p.add_argument('--op', default='0', help='txt_spt_op value, or class number 0-5')
    p.add_argument('--mqtt', type=int, default=None)
    p.add_argument('--ntp', type=int, default=None)
    p.add_argument('--log-count', type=int, default=3)
    p.add_argument('--tftp-dir', default='.')
    p.add_argument('--console-interval', type=int, default=200, help='ms between console lines')
    p.add_argument('--serial', default=None)
    p.add_argument('--serial-mode', choices=('rtu', 'ascii'), default='rtu')
    p.add_argument('--unit', type=int, default=1, help='serial Modbus address')
    p.add_argument('--registers', default='', help='comma-separated start values of holding registers')
    p.add_argument('--verbose', action='store_true')
    a = p.parse_args()
    a.bind = a.bind or a.ip

    signal.signal(signal.SIGTERM, lambda *_: stop.set())
    signal.signal(signal.SIGINT, lambda *_: stop.set())
    dev = Device(a)
    slave = modbus.Slave([int(v, 0) for v in a.registers.split(',') if v.strip()])

    def udp(port):
        u = socket.socket(socket.AF_INET, socket.SOCK_DGRAM)
        u.bind((a.bind, port))
        return u

    def tcp(port):
        t = socket.socket(socket.AF_INET, socket.SOCK_STREAM)
        t.setsockopt(socket.SOL_SOCKET, socket.SO_REUSEADDR, 1)
        t.bind((a.bind, port))
        t.listen(8)
        return t

    socks = [udp(a.search_port), udp(a.tftp_port), tcp(a.cmd_port), tcp(a.console_port), tcp(a.modbus_port)]
    jobs = [(dev.serve_search, (socks[0],)), (dev.serve_tftp, (socks[1],)),
            (dev.serve_tcp, (socks[2], dev.serve_cmd)), (dev.serve_tcp, (socks[3], dev.serve_console)),
            (dev.serve_tcp, (socks[4], lambda c: modbus.serve_tcp_conn(slave, c, stop)))]
    for fn, args in jobs:
        threading.Thread(target=fn, args=args, daemon=True).start()
    if a.serial:
        ser = modbus.SerialSlave(slave, a.serial, a.serial_mode, a.unit, stop)
        for _ in range(50):
            try:
                ser.open()
                break
            except OSError:
                time.sleep(0.1)
        else:
            sys.exit('device: cannot open ' + a.serial)
        ser.start()
    print('ready', flush=True)
    while not stop.wait(0.1):
        pass
    for s in socks:
        s.close()
    dev.close_all_sessions()


if __name__ == '__main__':
    main()
